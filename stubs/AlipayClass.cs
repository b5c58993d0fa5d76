// Stand-in for the Alipay merchant helper classes, outside code that no package registry serves:
// only the members that InvokeVar.ParseInterPay calls, written from what it passes and uses.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Web;
namespace AlipayClass
{
    public class AlipayFunction
    {
        /// <summary>
        /// 防钓鱼时间戳要向支付宝的服务器查询，这里连不上：一个不查询的替身，返回空串(不带时间戳)
        /// </summary>
        public static string Query_timestamp(string partner)
        {
            return "";
        }
    }

    /// <summary>
    /// 即时到帐接口：网关地址加上非空参数和签名
    /// </summary>
    public class AlipayService
    {
        private const string gateway = "https://www.alipay.com/cooperate/gateway.do";
        private SortedDictionary<string, string> parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);
        private string key;
        private string sign_type;
        private Encoding encoding;

        public AlipayService(string partner, string seller_email, string return_url, string notify_url,
            string show_url, string out_trade_no, string subject, string body, string price, string logistics_payment,
            string logistics_type, string timestamp, string exter_invoke_ip, string extra_common_param,
            string buyer_email, string extend_param, string flag_url, string flag_url_pic,
            string key, string _input_charset, string sign_type)
        {
            this.key = key;
            this.sign_type = sign_type;
            encoding = Encoding.GetEncoding(_input_charset);
            string[] names = { "service", "payment_type", "quantity", "partner", "seller_email", "return_url", "notify_url",
                "show_url", "out_trade_no", "subject", "body", "price", "logistics_payment", "logistics_type", "timestamp",
                "exter_invoke_ip", "extra_common_param", "buyer_email", "extend_param", "flag_url", "flag_url_pic", "_input_charset" };
            string[] values = { "create_direct_pay_by_user", "1", "1", partner, seller_email, return_url, notify_url,
                show_url, out_trade_no, subject, body, price, logistics_payment, logistics_type, timestamp,
                exter_invoke_ip, extra_common_param, buyer_email, extend_param, flag_url, flag_url_pic, _input_charset };
            for (int i = 0; i < names.Length; i++)
            {
                if (!string.IsNullOrEmpty(values[i]))
                    parameters[names[i]] = values[i];
            }
        }

        /// <summary>
        /// 支付地址：参数按 _input_charset 做 URL 编码，sign 为排序后的参数串加 key 的 MD5
        /// </summary>
        public string Create_url()
        {
            StringBuilder signText = new StringBuilder();
            StringBuilder query = new StringBuilder();
            foreach (KeyValuePair<string, string> par in parameters)
            {
                signText.Append((signText.Length > 0 ? "&" : "") + par.Key + "=" + par.Value);
                query.Append(par.Key + "=" + HttpUtility.UrlEncode(par.Value, encoding) + "&");
            }
            byte[] hash = MD5.Create().ComputeHash(encoding.GetBytes(signText + key));
            return gateway + "?" + query + "sign=" + BitConverter.ToString(hash).Replace("-", "").ToLower() + "&sign_type=" + sign_type;
        }
    }
}
