/*
 * Common fields of exception records: record ID, content text, begin, end and last-update times,
 * and a finished flag.
 */
using System;

namespace AppData.Line
{
    /// <summary>
    /// 异常基类
    /// </summary>
    public class BaseExp
    {
        public long RecID;
        public string Content;
        public DateTime BeginTime = DateTime.Now;
        public DateTime EndTime = DateTime.Now;
        public DateTime LastTime = DateTime.Now;
        public bool IsFinished = false;
    }
}
