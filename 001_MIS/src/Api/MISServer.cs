/*
 * Client for a remote JSON API that runs SQL on a server and returns tables or affected-row
 * counts. Each public query logs in lazily through Open, which sets the shared Connect flag once
 * the login reply contains rows; later queries skip the login. Every call goes through
 * WebAPIRequest, which POSTs a serialized APIPostData and reads back an FDBK. Any code other than
 * 操作成功 becomes an exception carrying the server's Remind text.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Data;
using Newtonsoft.Json;

namespace MIS.API
{
    public class MISServer
    {
        private string ServerID;
        private string ServerPassWord;

        /// <summary>
        /// Only Open sets this flag. It stays false until a login returns at least one row, so each
        /// query retries the login while it is false.
        /// </summary>
        private bool Connect = false;
        public MISServer(string UserID,string Password) 
        {
            ServerID = UserID;
            ServerPassWord = Password;
        }
        private void Open()
        {
            // The credentials are escaped into the query string, and the body is an empty
            // APIPostData; ServerID also goes in the MISID header of every request.
            FDBK fdbk = WebAPIRequest("Mis", "UserLogin?" + string.Format("UserID={0}&Password={1}", Uri.EscapeDataString(ServerID ?? ""), Uri.EscapeDataString(ServerPassWord ?? "")), new APIPostData());
            if (fdbk.ReturnCode == TReturnCode.操作成功)
            {
                // The payload's text is parsed as a JSON table. Zero rows leave Connect false, and
                // the caller then throws the login-failure message.
                DataTable dt = JsonConvert.DeserializeObject<DataTable>(fdbk.obj.ToString());
                if (dt.Rows.Count > 0) { Connect = true; } else { Connect = false; }                
            }
            else
            {
                throw new Exception(fdbk.Remind.Text);
            }
        }
        /// <summary>
        /// RESTFul API 调用，获取数据集
        /// </summary>
        /// <param name="SQL"></param>
        /// <returns></returns>
        public DataTable GetDataTableBySQL(string SQL)
        {
            if(!Connect)
            { Open(); }
            // Checked again because Open can return normally with Connect still false.
            if (Connect)
            {
                // DataType is fixed to MISModels.Users whatever the SQL queries.
                FDBK fdbk = WebAPIRequest("MisDB", "GetDataTableBySQL", new APIPostData() { DataType = "MISModels.Users", SQL = SQL });
                if (fdbk.ReturnCode == TReturnCode.操作成功)
                {
                    return JsonConvert.DeserializeObject<DataTable>(fdbk.obj.ToString());
                }
                else
                {
                    throw new Exception(fdbk.Remind.Text);
                }
            }
            else
            {
                throw new Exception("服务器登录失败！");
            }
        }
        /// <summary>
        /// RESTFul API 调用，执行脚本
        /// </summary>
        /// <param name="SQL"></param>
        /// <returns></returns>
        public int ExecuteCommand(string SQL)
        {
            if (!Connect)
            { Open(); }
            if (Connect)
            {
                FDBK fdbk = WebAPIRequest("MisDB", "ExecuteCommand", new APIPostData() { DataType = "MISModels.Users", SQL = SQL });
                if (fdbk.ReturnCode == TReturnCode.操作成功)
                {
                    // The payload's text must be an integer: "3" gives 3, and anything else makes
                    // Convert throw.
                    return Convert.ToInt32(fdbk.obj.ToString());
                }
                else
                {
                    throw new Exception(fdbk.Remind.Text);
                }
            }
            else
            {
                throw new Exception("服务器登录失败！");
            }
        }
        /// <summary>
        /// 转换字符串为SQLServer 日期格式
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string StringToDBDateString(string str)
        {
            DateTime dt;
            // Parsing uses the current culture. Success returns the sortable yyyy-MM-ddTHH:mm:ss
            // form wrapped in single quotes, ready to splice into SQL; failure returns an empty
            // string.
            bool b = DateTime.TryParse(str, out dt);
            if (b)
            {
                return "'" + dt.ToString("s") + "'";
            }
            else
            {
                return "";
            }

        }
        /// <summary>
        /// API 接口请求
        /// </summary>
        /// <param name="Controller">实体类名称或类名称（如：Users）</param>
        /// <param name="Function">方法名（如：GetAPIs)</param>
        /// <param name="Parameter">参数数据</param>
        /// <returns>反馈数据</returns>
        private FDBK WebAPIRequest(string Controller, string Function, APIPostData Parameter)
        {
            string url = "https://www.dataservice.example/API/" + Controller + "/" + Function; //API 地址
            // ServicePointManager settings are process-wide, so this turns off the 100-continue
            // handshake for every request.
            ServicePointManager.Expect100Continue = false;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.Accept = "text/html, application/xhtml+xml, */*";
            request.ContentType = "application/json;charset=UTF-8"; //这里比较重要，默认的was API 模式调用，无法获取POST过来的数据，这里必须是Application/json 这种模式
            request.Headers.Add("MISID", ServerID);
            // ContentLength must match the UTF-8 byte count rather than the string length, which
            // differs when the SQL holds Chinese text.
            byte[] buffer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Parameter));
            request.ContentLength = buffer.Length;
            request.GetRequestStream().Write(buffer, 0, buffer.Length);
            HttpWebResponse responses;
            try
            {
                responses = (HttpWebResponse)request.GetResponse();
            }
            catch(WebException e)
            {                
                // HTTP error statuses also arrive as WebException; only the message text is passed
                // on.
                throw new Exception(e.Message);
            }
            using (StreamReader sr = new StreamReader(responses.GetResponseStream(), Encoding.UTF8))
            {
                return GetObject<FDBK>(sr.ReadToEnd()); //获取反馈结果
            }
        }
        /// <summary>
        /// Null or empty input returns null without calling Json.NET.
        /// </summary>
        private T GetObject<T>(string JsonData) where T : class
        {
            if (string.IsNullOrEmpty(JsonData)) return null;
            T result = JsonConvert.DeserializeObject<T>(JsonData);
            return result;
        }
    }
    /// <summary>
    /// These are the codes in FDBK.ReturnCode. Callers test only for 操作成功 and treat every other
    /// value as failure.
    /// </summary>
    enum TReturnCode
    {
        用户验证失败 = 101, 系统错误 = 102, 操作成功 = 201, 操作失败 = 202
    }
}
