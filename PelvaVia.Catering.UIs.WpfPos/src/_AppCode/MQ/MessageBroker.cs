/*
 * Receives ZeroMQ publish/subscribe messages on one background thread and passes the last frame of
 * each message to OnReceiveMqMessage. Start copies the address and topics from TopicConfig once,
 * so changes made after Start take effect only on the next Start. Dispose clears the running flag
 * that the loop checks at least every 500 ms, then waits up to two seconds for the thread.
 * Handlers run on that background thread, so handlers that touch WPF controls need to go through
 * the dispatcher.
 */
using NetMQ;
using NetMQ.Sockets;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace mq.MQ
{
    /// <summary>
    /// 订阅的主题和发布端地址（ZeroMQ）
    /// </summary>
    public static class TopicConfig
    {
        /// <summary>
        /// 订阅的主题
        /// </summary>
        public static List<string> Topics { get; set; } = new List<string>();

        /// <summary>
        /// 发布端地址，如 tcp://127.0.0.1:19999
        /// </summary>
        public static string PublisherUrl { get; set; }
    }

    /// <summary>
    /// 收到的一条消息
    /// </summary>
    public class MqMessage
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        public string Data { get; set; }
    }

    public delegate void ReceiveMqMessageHandler(MqMessage message);

    /// <summary>
    /// ZeroMQ 订阅端：连接 TopicConfig.PublisherUrl，订阅 TopicConfig.Topics，每收到一条消息（主题帧 + 内容帧）触发 OnReceiveMqMessage
    /// </summary>
    public sealed class MessageBroker : IDisposable
    {
        /// <summary>
        /// Lazy builds the one instance on the first read of Instance, and its default mode lets
        /// only one thread create it.
        /// </summary>
        private static readonly Lazy<MessageBroker> instance = new Lazy<MessageBroker>(() => new MessageBroker());

        public static MessageBroker Instance { get { return instance.Value; } }

        public event ReceiveMqMessageHandler OnReceiveMqMessage;

        private Thread worker;
        /// <summary>
        /// Marked volatile so the worker thread sees the false that Dispose writes from another
        /// thread.
        /// </summary>
        private volatile bool running;

        private MessageBroker()
        {
        }

        /// <summary>
        /// 开始接收
        /// </summary>
        public void Start()
        {
            running = true;
            string url = TopicConfig.PublisherUrl;
            // Copied here so the worker does not read the shared list while other code changes it.
            List<string> topics = TopicConfig.Topics.ToList();
            worker = new Thread(() => Receive(url, topics)) { IsBackground = true, Name = "MessageBroker" };
            worker.Start();
        }

        private void Receive(string url, List<string> topics)
        {
            using (SubscriberSocket socket = new SubscriberSocket())
            {
                socket.Connect(url);
                foreach (string topic in topics)
                {
                    socket.Subscribe(topic);
                }
                while (running)
                {
                    List<string> frames = null;
                    // The 500 ms timeout lets the loop recheck running even when nothing arrives.
                    if (!socket.TryReceiveMultipartStrings(TimeSpan.FromMilliseconds(500), ref frames))
                    {
                        continue;
                    }
                    // Only the last frame is kept. For example, the frames ["orders", "{...}"]
                    // give Data "{...}".
                    MqMessage message = new MqMessage
                    {
                        Data = frames[frames.Count - 1]
                    };
                    OnReceiveMqMessage?.Invoke(message);
                }
            }
        }

        /// <summary>
        /// 停止接收
        /// </summary>
        public void Dispose()
        {
            running = false;
            if (worker != null)
            {
                // If the thread has not ended after two seconds, Dispose returns anyway. The loop
                // then stops at its next timeout.
                worker.Join(2000);
            }
            worker = null;
        }
    }
}
