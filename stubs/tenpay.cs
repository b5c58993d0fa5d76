// Stand-in for the Tenpay merchant helper classes, outside code that no package registry serves:
// only the members that ParseInterPay calls, written from what it passes and uses.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
namespace tenpay
{
    public class TenpayUtil
    {
        private static readonly Random Rnd = new Random();

        /// <summary>
        /// 指定位数的随机数字串
        /// </summary>
        public static string BuildRandomStr(int length)
        {
            StringBuilder sb = new StringBuilder();
            lock (Rnd)
            {
                for (int i = 0; i < length; i++)
                    sb.Append(Rnd.Next(10));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// 财付通支付请求：网关地址加上按参数和密钥签名的参数串
    /// </summary>
    public class PayRequestHandler
    {
        private HttpContext httpContext;
        private string gateUrl;
        private string key;
        private SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);

        public PayRequestHandler(HttpContext httpContext)
        {
            this.httpContext = httpContext;
        }

        public void setKey(string key)
        {
            this.key = key;
        }

        /// <summary>
        /// 网关地址和默认参数
        /// </summary>
        public void init()
        {
            gateUrl = "https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi";
            parameters.Clear();
            setParameter("cmdno", "1");
            setParameter("date", DateTime.Now.ToString("yyyyMMdd"));
            setParameter("fee_type", "1");
            setParameter("bank_type", "0");
        }

        public void setParameter(string name, string value)
        {
            parameters[name] = value;
        }

        /// <summary>
        /// 带签名的支付地址，参数以页面的编码做 URL 编码，sign 为参数串加 key 的 MD5
        /// </summary>
        public string getRequestURL()
        {
            Encoding enc = httpContext.Response.ContentEncoding;
            StringBuilder signText = new StringBuilder();
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> par in parameters)
            {
                signText.Append(par.Key + "=" + par.Value + "&");
                query.Append(par.Key + "=" + HttpUtility.UrlEncode(par.Value, enc) + "&");
            }
            signText.Append("key=" + key);
            byte[] hash = MD5.Create().ComputeHash(enc.GetBytes(signText.ToString()));
            return gateUrl + "?" + query + "sign=" + BitConverter.ToString(hash).Replace("-", "");
        }
    }
}
