/*
 * EntrustVar maps a template function name to one of six private resolvers that the constructor
 * registers as delegates. Eval finds a resolver by comparing the name of the method each delegate
 * wraps, runs it with the parameter string, and returns its result, or null when no name matches.
 * Each resolver returns only its own value (skin path, site name, cart count, site URL, cart total
 * or payment HTML) and does not substitute it into the input. The values come from siteVar,
 * publicBll, the session's Shop object and the current request's query string, so every call
 * depends on the state of the current request.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
namespace LoadTemplate
{
    public class EntrustVar : Page
    {
        /// <summary>
        /// Source of the template directory that ParseSkinDir trims.
        /// </summary>
        private GetVar siteVar = new GetVar();
        /// <summary>
        /// Data-access object shared by every resolver that reads configuration, cart or price
        /// values.
        /// </summary>
        private ElmevexBll.GetPublic publicBll = new ElmevexBll.GetPublic();
        /// <summary>
        /// Public, so callers can append more resolvers. Eval matches entries by the name of the
        /// method each delegate wraps, so an entry can be reached only under that method's name.
        /// </summary>
        public List<Func<String, String>> Parse_Methods = new List<Func<string, string>>();

        public EntrustVar()
        {
            // Each method group is converted to a Func<string, string>. The order matters only if
            // two entries share a method name, because Eval then keeps the later one.
            Parse_Methods.Add(ParseSkinDir);
            Parse_Methods.Add(ParseWebName);
            Parse_Methods.Add(ParseCartProNum);
            Parse_Methods.Add(ParseWebUrl);
            Parse_Methods.Add(ParseCartTotalPrice);
            Parse_Methods.Add(ParseInterPay);
        }

        /// <summary>
        /// 按函数名称执行模板的函数
        /// </summary>
        /// <param name="StrFunc">函数名称</param>
        /// <param name="StrPar">输入的参数</param>
        /// <returns></returns>
        public string Eval(string StrFunc, string StrPar)
        {
            // Stays -1 when nothing matches, which makes the method return null.
            int Index = -1;
            // The loop does not break on a hit, so with duplicate names the last matching index
            // wins. The comparison is an exact, case-sensitive string equality.
            for (int i = 0; i < Parse_Methods.Count; i++)
            {
                if (Parse_Methods[i].Method.Name == StrFunc)
                {
                    Index = i;
                }
            }
            // An unknown name yields null rather than an exception. StrPar is handed to the
            // resolver unchanged.
            return Index < 0 ? null : Parse_Methods[Index](StrPar);
        }

        /// <summary>
        /// 解析模板皮肤目录
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseSkinDir(string StrPars)
        {
            // Every "~/" in the path is removed, not only a leading one. For example,
            // "~/Skin/Blue/" becomes "Skin/Blue/".
            string TemDir = siteVar.GetTem();
            TemDir = TemDir.Replace("~/", "");
            return TemDir;
        }

        /// <summary>
        /// 解析网站名称
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseWebName(string StrPars)
        {
            // GetMember is given the condition " id=1", the name "webname" and "config". Its
            // result is returned as is, and the input string is ignored.
            string webname = publicBll.GetMember(" id=1", "webname", "config");
            return webname;
        }

        /// <summary>
        /// 解析购物车商品数量
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseCartProNum(string StrPars)
        {
            // Stays 0 when no shopper is in session, so a logged-out visitor sees "0".
            int ProNum = 0;
            if (SessionOprate.SessionOprate.Shop != null)
            {
                // Single quotes in the username are doubled before it is spliced into the quoted
                // literal, so O'Neil becomes O''Neil. The condition sums productnum over orders
                // whose detailid belongs to this user's orderdetail rows with state 8.
                ProNum = publicBll.GetNumber("detailid in(Select detailid from orderdetail where username = '" + SessionOprate.SessionOprate.Shop.username.Replace("'", "''") + "' and state = 8)", "sum(productnum)", "orders");
            }
            return ProNum.ToString();
        }

        /// <summary>
        /// 解析网站域名
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseWebUrl(string StrPars)
        {
            // Same lookup as ParseWebName, but for the "weburl" value. The input string is again
            // ignored.
            string weburl = publicBll.GetMember(" id=1", "weburl", "config");
            return weburl;
        }

        /// <summary>
        /// 解析购物车商品交易总价
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseCartTotalPrice(string StrPars)
        {
            int DetailID = 0;
            // A float accumulator, so large totals or many lines can show single-precision
            // rounding.
            float TotalPrice = 0;
            if (SessionOprate.SessionOprate.Shop != null)
            {

                // Fetches one detailid for this user's state-8 orderdetail row, escaping quotes
                // the same way as ParseCartProNum.
                DetailID = publicBll.GetNumber(" username='" + SessionOprate.SessionOprate.Shop.username.Replace("'", "''") + "' and state=8", "detailid", "orderdetail");
                // DetailID is an int, so it is spliced in as a bare number. The descending orderid
                // order does not change the sum.
                DataSet ds1 = publicBll.GetList("Select id,productnum from orders where detailid = " + DetailID + " order by orderid desc");
                foreach (DataRow dr in ds1.Tables[0].Rows)
                {
                    float Price;
                    // Each line's price comes from GetVipPrice for that order id and is multiplied
                    // by its quantity. For example, a price of 12.5 with productnum 3 adds 37.5 to
                    // the total.
                    Price = publicBll.GetVipPrice(Convert.ToInt32(dr["id"]));
                    Price = Price * Convert.ToInt32(dr["productnum"]);
                    TotalPrice = TotalPrice + Price;
                }
            }
            // Float-to-string conversion follows the current culture. The result is "0" when no
            // shopper is logged in.
            return Convert.ToString(TotalPrice);
        }

        /// <summary>
        /// 解析在线支付方式
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        string ParseInterPay(string StrPars)
        {
            // A missing or non-numeric DetailID makes TryParse leave DetailNo at 0.
            string DetailID = System.Web.HttpContext.Current.Request.QueryString["DetailID"];
            int DetailNo = 0;
            int.TryParse(DetailID, out DetailNo);
            // Opens the outer table and its first row. The closing tags are appended just before
            // the method returns.
            string InterPayStr = "<table style='width:100%;'><tr>";

            string PayWay = "";
            string isInterPay = "";

            //西部支付变量
            string WestID = "";
            string WestBackUrl = "";

            //网银在线支付变量
            string BillID = "";
            string BillKey = "";
            string BillBackUrl = "";

            //国付宝支付变量
            string ChinaID = "";
            string ChinaKey = "";
            string ChinaBackUrl = "";

            //易付宝支付变量
            string epayID = "";
            string epaypwd = "";
            string epayKey = "";


            //Paypal支付变量
            string paypalID = "";
            string paypalback = "";

            //支付宝变量
            string sellerEmail = ""; //出售商品的邮箱
            string securityCode = ""; //MD5通讯验证码

            //财付通支付变量
            string TenPayKey = "";

            // Only an empty string triggers this; a null StrPars does not. Response.End stops the
            // rest of the request, so the page output ends with the error text.
            if (StrPars == "")
            {
                System.Web.HttpContext.Current.Response.Write("InterPay Error!");
                System.Web.HttpContext.Current.Response.End();
            }

            ElmevexBll.pay payBll = new ElmevexBll.pay();
            // Only the first settings row is read. With no rows, PayWay and isInterPay stay empty
            // and no payment links are produced.
            DataSet ds = payBll.GetList("");
            if (ds.Tables[0].Rows.Count > 0)
            {
                PayWay = ds.Tables[0].Rows[0]["pays"].ToString();
                isInterPay = ds.Tables[0].Rows[0]["openpay"].ToString();

                WestID = ds.Tables[0].Rows[0]["westid"].ToString();
                WestBackUrl = ds.Tables[0].Rows[0]["westback"].ToString();

                BillID = ds.Tables[0].Rows[0]["billid"].ToString();
                BillKey = ds.Tables[0].Rows[0]["billkey"].ToString();
                BillBackUrl = ds.Tables[0].Rows[0]["billback"].ToString();

                ChinaID = ds.Tables[0].Rows[0]["chinaid"].ToString();
                ChinaKey = ds.Tables[0].Rows[0]["chinakey"].ToString();
                ChinaBackUrl = ds.Tables[0].Rows[0]["chinaback"].ToString();

                epayID = ds.Tables[0].Rows[0]["epayid"].ToString();
                epaypwd = ds.Tables[0].Rows[0]["epaypwd"].ToString();
                epayKey = ds.Tables[0].Rows[0]["epaykey"].ToString();

                paypalID = ds.Tables[0].Rows[0]["paypalid"].ToString();
                paypalback = ds.Tables[0].Rows[0]["paypalback"].ToString();

                sellerEmail = ds.Tables[0].Rows[0]["sellerEmail"].ToString();
                securityCode = ds.Tables[0].Rows[0]["securityCode"].ToString();

                TenPayKey = ds.Tables[0].Rows[0]["TenPayKey"].ToString();

            }
            ElmevexBll.orderdetail detailBll = new ElmevexBll.orderdetail();
            DataSet odds = detailBll.GetList(" detailid = " + DetailNo, "");
            // When the order belongs to someone else, or nobody is logged in, its rows are
            // cleared. Every later check then sees zero rows, and only the empty table wrapper is
            // returned.
            if (odds.Tables[0].Rows.Count > 0 && (SessionOprate.SessionOprate.Shop == null || odds.Tables[0].Rows[0]["username"].ToString() != SessionOprate.SessionOprate.Shop.username))
                odds.Tables[0].Rows.Clear(); //只显示登录会员自己的订单
            float orderamount = 0; //需支付的交易金额

            // Links are built only when online payment is switched on ("1") and a visible order
            // exists.
            if (isInterPay == "1" && odds.Tables[0].Rows.Count > 0)
            {
                // pays holds comma-separated codes, which are trimmed before comparison. Only "3"
                // and "4" produce output here, and a code listed twice yields two links.
                string[] str = PayWay.Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i].Trim() == "3")//财付通支付
                    {
                        //************************
                        //以下信息应该从你的数据库中读取
                        string bargainor_id = "YOUR_TENPAY_BARGAINOR_ID";				                        //商户号
                        string key = TenPayKey;												    //密钥
                        string date = System.DateTime.Now.ToString("yyyyMMdd");
                        // HHmmss gives six characters, and BuildRandomStr is asked for four more
                        // to make the serial.
                        string serial = System.DateTime.Now.ToString("HHmmss") + tenpay.TenpayUtil.BuildRandomStr(4);
                        string sp_billno = odds.Tables[0].Rows[0]["goods"].ToString();
                        //财付通交易单号，规则为：10位商户号+8位时间（YYYYmmdd）+10位流水号
                        string transaction_id = bargainor_id + date + serial;
                        // The fixed path is appended directly to the configured weburl, so that
                        // value needs its own trailing slash.
                        string return_url = publicBll.GetMember(" id=1", "weburl", "config") + "tenpayApp/return_url.aspx";

                        //-------------------------------
                        //设置支付参数
                        //------------------------------- 
                        tenpay.PayRequestHandler reqHandler = new tenpay.PayRequestHandler(this.Context);
                        // The handler gets the key and is initialised before any parameter is set.
                        // getRequestURL is called only after all parameters are in place.
                        reqHandler.setKey(key);              //设置密钥
                        reqHandler.init();
                        reqHandler.setParameter("bargainor_id", bargainor_id);      //商户号	
                        reqHandler.setParameter("sp_billno", sp_billno);        //商户订单号
                        reqHandler.setParameter("transaction_id", transaction_id);     //财付通交易单号
                        reqHandler.setParameter("return_url", return_url); //返回处理地址		
                        reqHandler.setParameter("desc", "订单号：" + transaction_id);       //商品名称
                        // paids is parsed as a float and multiplied by 100 to give the amount in
                        // the smallest unit. For example, 12.5 becomes "1250".
                        reqHandler.setParameter("total_fee", Convert.ToString(Convert.ToSingle(odds.Tables[0].Rows[0]["paids"].ToString()) * 100));	                  //总金额,以分为单位

                        string requestUrl = reqHandler.getRequestURL();

                        // HtmlAttributeEncode escapes characters such as & in the query string so
                        // the URL stays valid inside the href attribute.
                        string href = "<a target=\"_blank\" href=\"" + HttpUtility.HtmlAttributeEncode(requestUrl) + "\" title='财付通支付'><img src='TemHtml/Blank/images/1.jpg' style='display:block;border:0px;' /></a>"; 

                        // This cell closes the row opened at the start with </tr>. An Alipay block
                        // that follows opens a new row, so the order "3,4" renders two rows.
                        InterPayStr = InterPayStr + "<td><table border=\"0\"  cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width='150px'>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"80\"> ";
                        InterPayStr = InterPayStr + href;
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table></td></tr>";
                    }

                    if (str[i].Trim() == "4")//支付宝支付
                    {
                        // The goods value is trimmed, prefixed and URL-encoded once, then used for
                        // both body and subject.
                        string goods = HttpUtility.UrlEncode("商品订单号:"+odds.Tables[0].Rows[0]["goods"].ToString().Trim());
                        // The gateway URL is assembled by plain concatenation. Only goods and
                        // paids vary per order, and paids is inserted without encoding.
                        string url1 = "https://www.alipay.com/cooperate/gateway.do?body="
                        + goods
                        + "&notify_url=js_vs2005_gb/return_url.aspx&out_trade_no=" + HttpUtility.UrlEncode(odds.Tables[0].Rows[0]["goods"].ToString().Trim()) + "&partner=YOUR_ALIPAY_PARTNER_ID&payment_type=1&price="
                        + odds.Tables[0].Rows[0]["paids"].ToString().Trim()
                        + "&quantity=1&return_url=js_vs2005_gb/return_url.aspx&seller_email=seller@shop.example&service=create_direct_pay_by_user&show_url="
                        + "return_url=js_vs2005_gb/return_url.aspx&subject="
                        + goods
                        + "&sign=YOUR_ALIPAY_SIGN&sign_type=MD5";
                        string href = "<a href=\"" + HttpUtility.HtmlAttributeEncode(url1) + "\"><img border='0' src='Admin/images/alipay.gif' /></a>";

                        // Opens a new row and cell but leaves the row open. The closing tags
                        // appended after the loop end it.
                        InterPayStr=InterPayStr+"<tr><td><table border=\"0\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width='150px'>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"80\"> ";
                        InterPayStr = InterPayStr + href;
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table></td>";
                    }

                }
            }
            // Closes the last open row and the outer table whether or not any link was added.
            InterPayStr = InterPayStr + "</tr></table>";
            return InterPayStr;
        }


    }
}
