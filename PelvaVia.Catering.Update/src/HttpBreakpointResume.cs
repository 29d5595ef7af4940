/*
 * Downloads a URL to a file on the calling thread, resuming from the size of any file already
 * there by sending a Range request, and reports state and percentage through the callback. A 416
 * answer to a range request is taken as the file already being complete, and a 200 answer restarts
 * the file from zero. Any exception, including a stream that ends short of the expected length, is
 * followed by a one-second pause and a recursive call with retryCount + 1, which resumes from the
 * new file length. After MaxRetryCount retries the callback receives DownloadFailed.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace PelvaVia.Catering.Update
{
    /// <summary>
    /// 断点续传下载：a part already on disk is kept and the rest is asked for with a Range header.
    /// Runs on the calling thread and reports each step through the callback; a broken download is
    /// tried again from where it stopped, up to MaxRetryCount times.
    /// </summary>
    public class HttpBreakpointResume
    {
        /// <summary>
        /// DownloadProcess carries a changed percentage, DowloadResume the start offset in Message,
        /// DownloadRetry the attempt number and error, DownloadFailed the error, and
        /// DownloadComplete the file path.
        /// </summary>
        public enum DownloadState { DownloadProcess, DownloadComplete, DowloadResume, DownloadRetry, DownloadFailed }

        /// <summary>
        /// 回调参数
        /// </summary>
        public class DownloadInfo
        {
            public DownloadState DownloadState { get; set; }
            /// <summary>
            /// 进度 0-100
            /// </summary>
            public int Progress { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Counts retries after the first attempt, so a call made with retryCount 0 makes at most
        /// 11 requests.
        /// </summary>
        private const int MaxRetryCount = 10;
        /// <summary>
        /// In milliseconds; it bounds both the wait for the response and each read on the response
        /// stream.
        /// </summary>
        private const int Timeout = 30000;

        /// <param name="retryCount">已重试次数，首次调用传0</param>
        public static void DownloadFile(string url, string filePath, Action<DownloadInfo> callback, int retryCount)
        {
            // Last reported percentage. Progress callbacks fire only when the integer percent
            // changes, and retry and failure callbacks report this value; each recursive call
            // starts it again at 0.
            int progress = 0;
            try
            {
                // The resume offset is the number of bytes already on disk.
                long startPos = File.Exists(filePath) ? new FileInfo(filePath).Length : 0;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = Timeout;
                request.ReadWriteTimeout = Timeout;
                if (startPos > 0)
                {
                    // Asks for the bytes from startPos to the end of the resource.
                    request.AddRange(startPos);
                }
                HttpWebResponse response;
                try
                {
                    // On a range request a 416 answer means the local file already holds every
                    // byte, so completion is reported without reading anything. Other errors go to
                    // the outer catch and are retried.
                    response = (HttpWebResponse)request.GetResponse();
                }
                catch (WebException wex) when (startPos > 0 && (wex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.RequestedRangeNotSatisfiable)
                {
                    //本地文件已完整
                    callback(new DownloadInfo { DownloadState = DownloadState.DownloadComplete, Progress = 100, Message = filePath });
                    return;
                }
                using (response)
                {
                    //服务器不支持断点续传时从头下载
                    bool resume = response.StatusCode == HttpStatusCode.PartialContent;
                    // A 200 answer to a range request carries the whole body, so the offset goes
                    // back to 0 and the file is recreated below instead of appended to.
                    if (!resume)
                    {
                        startPos = 0;
                    }
                    else
                    {
                        callback(new DownloadInfo { DownloadState = DownloadState.DowloadResume, Progress = progress, Message = string.Format("从{0}字节继续", startPos) });
                    }
                    // A 206 body holds only the remainder, so the total is startPos plus its
                    // length. For example, 4000 bytes on disk and a 6000-byte body give 10000. An
                    // unknown length gives -1, which turns off both the progress callbacks and the
                    // short-read check.
                    long total = response.ContentLength > 0 ? startPos + response.ContentLength : -1;
                    using (Stream rs = response.GetResponseStream())
                    using (FileStream fs = new FileStream(filePath, resume ? FileMode.Append : FileMode.Create, FileAccess.Write))
                    {
                        byte[] buffer = new byte[8192];
                        long done = startPos;
                        int read;
                        while ((read = rs.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fs.Write(buffer, 0, read);
                            done += read;
                            // For example, 5000 of 10000 gives 50. A callback is made only when
                            // this value changes, so there are at most about 100 progress
                            // callbacks per attempt.
                            if (total > 0 && (int)(done * 100 / total) != progress)
                            {
                                progress = (int)(done * 100 / total);
                                callback(new DownloadInfo { DownloadState = DownloadState.DownloadProcess, Progress = progress });
                            }
                        }
                        // A stream that ends early without an error is turned into an exception,
                        // so the catch below retries and resumes from the bytes written so far.
                        if (total > 0 && done < total)
                        {
                            throw new IOException(string.Format("连接中断，已下载{0}/{1}字节", done, total));
                        }
                    }
                }
                callback(new DownloadInfo { DownloadState = DownloadState.DownloadComplete, Progress = 100, Message = filePath });
            }
            catch (Exception ex)
            {
                if (retryCount < MaxRetryCount)
                {
                    // The message shows the attempt number retryCount + 1 together with the error
                    // text.
                    callback(new DownloadInfo { DownloadState = DownloadState.DownloadRetry, Progress = progress, Message = string.Format("第{0}次重试，{1}", retryCount + 1, ex.Message) });
                    Thread.Sleep(1000);
                    // The new call reads the file length again, so the partial data is kept and
                    // only the rest is requested.
                    DownloadFile(url, filePath, callback, retryCount + 1);
                }
                else
                {
                    callback(new DownloadInfo { DownloadState = DownloadState.DownloadFailed, Progress = progress, Message = ex.Message });
                }
            }
        }
    }
}
