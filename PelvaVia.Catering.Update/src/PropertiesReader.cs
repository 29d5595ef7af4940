/*
 * Parses a properties file once, at construction, into a key/value dictionary and builds a MySQL
 * connection string from its jdbc_username, jdbc_password and jdbc_url entries. The constructor
 * reads the whole file through GetProperties, and GetMysqlConnectionString and GetPropertiesValue
 * then answer from that dictionary. The password entry is passed through EncryptHelper.DesDecrypt
 * before use.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PelvaVia.Catering.Update
{
    public class PropertiesReader : IDisposable
    {
        #region 字段

        private string propertiesFilePath;

        private  StreamReader sr = null;

        #endregion

        #region 公共方法

        public PropertiesReader(string filePath)
        {
            propertiesFilePath = filePath;
            // The file is read completely here, so a missing file or a repeated key makes the
            // constructor throw, and later edits to the file are not seen.
            dic= GetProperties();
        }
     

    

        private Dictionary<string, string> dic;

        /// <summary>
        /// 取得Mysql数据库连接字符串
        /// </summary>
        /// <returns>数据库连接字符串</returns> 
        public string GetMysqlConnectionString()
        {

           // All three keys must be present, or the dictionary indexer throws
           // KeyNotFoundException.
           string username=dic["jdbc_username"];
           string password = dic["jdbc_password"]; 
           string url=dic["jdbc_url"];
            string dataSource = string.Empty;
            string port = string.Empty;
            string database = string.Empty;
            if (!string.IsNullOrEmpty(url))
            {
                //获取数据源
                string[] firstStr = url.Split('/');
                if (!string.IsNullOrEmpty(firstStr[2]))
                {
                    string[] dataStr = firstStr[2].Split(':');
                    if (dataStr.Length>0)
                    dataSource = dataStr[0];
                    if (dataStr.Length>1)
                    port= dataStr[1];
                }
                if (firstStr.Length > 3)
                {
                    string[] secondStr = firstStr[3].Split('?');
                    if (secondStr.Length > 0)
                        database = secondStr[0];
                }
            }            
            password = EncryptHelper.DesDecrypt(password);
            // If any part is empty, including a url without a port or a database, the method
            // returns an empty string rather than a partial connection string.
            if (username.Length>0 && password.Length > 0 && dataSource.Length > 0 && port.Length >0 && database.Length > 0)
            {
                return string.Format("server={0};user id={1};password={2};database={3};pooling=false;CharSet=utf8;port={4};AllowUserVariables=true;Connection Timeout=86400;", dataSource, username, password, database, port);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 用键值对的方式将Properties内容存储到Dictionary集合中
        /// </summary>
        /// <returns>返回存储Properties文件</returns>
        private Dictionary<string, string> GetProperties()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            int strLen, property, keyLen;
            char goal;
            String strTemp = string.Empty;
            bool pFoundLetter, nextCharacter;

            using (StreamReader stream = new StreamReader(propertiesFilePath))
            {
                while (stream.Peek() >= 0)
                {
                    strTemp = stream.ReadLine();
                    strLen = strTemp.Length;
                    property = 0;
                    keyLen = strLen;
                    pFoundLetter = false;
                    nextCharacter = false;

                    // Only lines whose first character is '#' are skipped; an indented '#' line is
                    // parsed like any other.
                    if (strTemp.StartsWith("#"))
                    {
                        continue;
                    }

                    // The key ends at the first '=', ':', space, tab or form feed that is not
                    // escaped by an odd run of backslashes. After this loop, property holds the
                    // key length and keyLen points just past the separator.
                    for (; property < strLen; property++)
                    {
                        goal = strTemp[property];
                        if ((goal == '=' || goal == ':') && !nextCharacter)
                        {
                            keyLen = property + 1;
                            pFoundLetter = true;
                            break;
                        }
                        else if ((goal == ' ' || goal == '\t' || goal == '\f') && !nextCharacter)
                        {
                            keyLen = property + 1;
                            break;
                        }
                        else if (goal == '\\')
                        {
                            nextCharacter = !nextCharacter;
                        }
                        else
                        {
                            nextCharacter = false;
                        }
                    }

                    // Whitespace after the key is skipped, and one '=' or ':' there is accepted.
                    // For 'a = b', property is 1 and keyLen moves from 2 past '=' and the space to
                    // 4, giving key 'a' and value 'b'.
                    for (; keyLen < strLen; keyLen++)
                    {
                        goal = strTemp[keyLen];
                        if (goal != ' ' && goal != '\t' && goal != '\f')
                        {
                            if (!pFoundLetter && (goal == '=' || goal == ':'))
                            {
                                pFoundLetter = true;
                                continue;
                            }
                            break;
                        }
                    }

                    string key = strTemp.Substring(0, property);
                    string value = strTemp.Substring(keyLen, strLen - keyLen);

                    // Blank lines and lines with an empty key get the keys '#', '##', '###' and so
                    // on, so they never clash in Add; a repeated non-empty key makes Add throw
                    // ArgumentException.
                    if (key == "")
                    {
                        key += "#";
                        while (key.StartsWith("#") && dictionary.ContainsKey(key))
                            key += "#";
                    }

                    dictionary.Add(key, value);
                }
            }

            return dictionary;
        }




        /// <summary>
        /// 新版ini文件取值方式
        /// </summary>
        public string GetPropertiesValue(string strKey)
        {
            // The constructor always fills the dictionary, so lookups are answered from it, and an
            // unknown key throws KeyNotFoundException.
            if(dic!=null)
            {
                return dic[strKey];
            }
            string  result = string.Empty;
            string line = string.Empty;  
            sr.BaseStream.Seek(0, SeekOrigin.End);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Substring(0, line.IndexOf('=')).Equals(strKey))
                {
                    result = line.Substring(line.IndexOf('=') + 1);
                    break;
                }
            }
          
            return result;
        }


        /// <summary>
        /// Returns the value of the first line whose text before '=' equals strKey, split on
        /// commas; when no line matches, the result is a single empty string.
        /// </summary>
        private string[] GetPropertiesArray(string strKey)
        {
            string result = string.Empty;
            string line = string.Empty;
            sr.BaseStream.Seek(0, SeekOrigin.End);
            sr.BaseStream.Seek(0, SeekOrigin.Begin);
            while ((line = sr.ReadLine()) != null)
            {
                if (line.Substring(0, line.IndexOf('=')).Equals(strKey))
                {
                    result = line.Substring(line.IndexOf('=') + 1);
                    break;
                }
            }
          
            return result.Split(',');
        }
        #endregion

        #region IDisposable 成员

        public void Close()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // This only drops the reader reference; the file itself was already closed by the
            // using block in GetProperties.
            sr = null;
        }

        #endregion
    }
}
