/*
 * Holds the reply that MISServer deserializes from each API response: a return code, a Remind
 * message, and a payload in obj whose text form is parsed further.
 */
using System;

namespace MIS.API
{
    class FDBK
    {
        public TReturnCode ReturnCode { get; set; }
        public TRemind Remind = new TRemind();
        public string SysDateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        public object obj { get; set; }
        /// <summary>
        /// A null title, text or payload leaves the matching default untouched.
        /// </summary>
        public FDBK(TReturnCode Code= TReturnCode.操作失败, string MsgTitle = null, string MsgText = null, object Obj = null) 
        {
            ReturnCode = Code;
            if (MsgTitle != null) { Remind.Title = MsgTitle; }
            if (MsgText != null) { Remind.Text = MsgText; }
            if (Obj != null) { obj = Obj; }
        }
    }
}
