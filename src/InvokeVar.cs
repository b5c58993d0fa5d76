/*
 * InvokeVar resolves template functions by reflection: InvokeMethod looks up a public method of
 * the object's runtime type by name and invokes it with the parameter string, returning null when
 * no method has that name. Each Parse method computes a value and replaces its own token, such as
 * "WebName", everywhere in the input, then returns the whole string. The values come from siteVar,
 * publicBll, the session's Shop object, the request's DetailID query value and the first
 * payment-settings row. ParseInterPay builds one HTML block for each enabled payment code on a
 * visible order. Deriving from Page supplies the Context handed to the TenPay request handler.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;
namespace LoadTemplate
{
    /// <summary>
    /// InvokeVar 模板中函数映射实体类
    /// </summary>
    public class InvokeVar: Page
    {
        /// <summary>
        /// Source of the template directory used by ParseSkinDir.
        /// </summary>
        private GetVar siteVar = new GetVar();
        /// <summary>
        /// Data-access object shared by all the Parse methods.
        /// </summary>
        private ElmevexBll.GetPublic publicBll = new ElmevexBll.GetPublic();
        /// <summary>
        /// Nothing needs registering here, because InvokeMethod finds methods by reflection at call
        /// time.
        /// </summary>
        public InvokeVar()
        {
        }

        /// <summary>
        /// 执行模板的函数
        /// </summary>
        /// <param name="MethodName" >函数名称</param>
        /// <param name="StrPars" >函数输入的参数表</param>
        /// <returns></returns>
        public object InvokeMethod(string MethodName, string StrPars)
        {
            //获取元数据类信息
            Type thisType = this.GetType();
            //获取元数据函数信息
            MethodInfo thisMethod = thisType.GetMethod(MethodName);
            // GetMethod(name) searches public methods only, case-sensitively, including those
            // inherited from Page. Overloads sharing the name make it throw. A target whose
            // parameter list differs from one string makes Invoke throw, and exceptions raised
            // inside the target arrive wrapped in TargetInvocationException.
            if (thisMethod != null)
                return thisMethod.Invoke(this, new object[] { StrPars });
            else
                return null;
        }

        /// <summary>
        /// 解析模板皮肤目录
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseSkinDir(string StrPars)
        {
            // Same path as in EntrustVar; "~/" is removed wherever it appears.
            string TemDir = siteVar.GetTem();
            TemDir = TemDir.Replace("~/", "");
            // Every "SkinDir" occurrence is replaced. For example, with "~/Skin/Blue/" the input
            // "SkinDir/css/a.css" becomes "Skin/Blue/css/a.css".
            StrPars = StrPars.Replace("SkinDir", TemDir);
            return StrPars;
        }

        /// <summary>
        /// 解析网站名称
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseWebName(string StrPars)
        {
            // GetMember is called with " id=1", "webname" and "config".
            string webname = publicBll.GetMember(" id=1", "webname", "config");
            // String.Replace throws if webname is null; an empty string removes the token.
            StrPars = StrPars.Replace("WebName", webname);
            return StrPars;
        }

        /// <summary>
        /// 解析购物车商品数量
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseCartProNum(string StrPars)
        {
            // Stays 0 without a shopper in session, so the token becomes "0".
            int ProNum = 0;
            if (SessionOprate.SessionOprate.Shop != null)
            {
                // Quotes in the username are doubled before splicing. The condition sums
                // productnum over orders tied to the user's state-8 orderdetail rows.
                ProNum = publicBll.GetNumber("detailid in(Select detailid from orderdetail where username = '" + SessionOprate.SessionOprate.Shop.username.Replace("'", "''") + "' and state = 8)", "sum(productnum)", "orders");
            }
            // Replaces every "CartProNum" in the input.
            StrPars = StrPars.Replace("CartProNum", Convert.ToString(ProNum));
            return StrPars;
        }

        /// <summary>
        /// 解析网站域名
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseWebUrl(string StrPars)
        {
            // Reads the "weburl" value the same way ParseWebName reads "webname".
            string weburl = publicBll.GetMember(" id=1", "weburl", "config");
            // Replaces every "WebUrl" in the input.
            StrPars = StrPars.Replace("WebUrl", weburl);
            return StrPars;
        }

        /// <summary>
        /// 解析购物车商品交易总价
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseCartTotalPrice(string StrPars)
        {
            int DetailID = 0;
            // Single-precision accumulator, so fractional prices can show rounding in the output.
            float TotalPrice = 0;
            if (SessionOprate.SessionOprate.Shop != null)
            {

                // Finds one detailid for this user's state-8 orderdetail row, with quotes escaped.
                DetailID = publicBll.GetNumber(" username='" + SessionOprate.SessionOprate.Shop.username.Replace("'", "''") + "' and state=8", "detailid", "orderdetail");
                // DetailID is an int and is spliced in as a bare number.
                DataSet ds1 = publicBll.GetList("Select id,productnum from orders where detailid = " + DetailID + " order by orderid desc");
                foreach (DataRow dr in ds1.Tables[0].Rows)
                {
                    float Price;
                    // The VIP price for each order id is multiplied by its quantity. For example,
                    // 20 × 2 adds 40 to the total.
                    Price = publicBll.GetVipPrice(Convert.ToInt32(dr["id"]));
                    Price = Price * Convert.ToInt32(dr["productnum"]);
                    TotalPrice = TotalPrice + Price;
                }
            }
            // Replaces every "CartTotalPrice" in the input using culture-dependent float
            // formatting.
            StrPars = StrPars.Replace("CartTotalPrice", Convert.ToString(TotalPrice));
            return StrPars;
        }

        /// <summary>
        /// 解析在线支付方式
        /// </summary>
        /// <param name="StrPars">输入的字符串</param>
        /// <returns></returns>
        public string ParseInterPay(string StrPars)
        {
            // TryParse leaves DetailNo at 0 for a missing or non-numeric DetailID.
            string DetailID = System.Web.HttpContext.Current.Request.QueryString["DetailID"];
            int DetailNo = 0;
            int.TryParse(DetailID, out DetailNo);
            // Starts empty here; each enabled gateway appends a standalone table.
            string InterPayStr = "";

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

            // Only an empty string stops the request; null passes through and fails later at the
            // final Replace.
            if (StrPars == "")
            {
                System.Web.HttpContext.Current.Response.Write("InterPay Error!");
                System.Web.HttpContext.Current.Response.End();
            }

            // Only the first settings row is read. Without it, PayWay and isInterPay stay empty
            // and nothing is built.
            ElmevexBll.pay payBll = new ElmevexBll.pay();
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
            // Orders belonging to another user, or any order when nobody is logged in, are cleared
            // so the rest of the method treats them as absent.
            if (odds.Tables[0].Rows.Count > 0 && (SessionOprate.SessionOprate.Shop == null || odds.Tables[0].Rows[0]["username"].ToString() != SessionOprate.SessionOprate.Shop.username))
                odds.Tables[0].Rows.Clear(); //只显示登录会员自己的订单
            // paids is parsed as a float using the current culture, and an empty or non-numeric
            // value throws. The amount is 0 when no visible order remains.
            float orderamount = odds.Tables[0].Rows.Count > 0 ? Convert.ToSingle(odds.Tables[0].Rows[0]["paids"].ToString()) : 0; //需支付的交易金额

            // Blocks are built only when online payment is on ("1") and a visible order exists.
            if (isInterPay == "1" && odds.Tables[0].Rows.Count > 0)
            {
                // pays is a comma-separated list of codes, trimmed before comparison. Each
                // recognised code appends one block in list order, and a duplicated code appends
                // its block twice.
                string[] str = PayWay.Split(',');
                for (int i = 0; i < str.Length; i++)
                {
                    // Code "1" posts a hidden-field form with merchant id, return URL, order
                    // number and amount.
                    if (str[i].Trim() == "1")//西部支付支付
                    {
                        string v_mid = "";		                //商户编号、web-pay客户中心中注册所生成的商家ID
                        string v_oid = "";		                //商家订单号
                        string v_amount = "";                     //订单金额
                        string v_url = "";		                //返回URL、此URL包含http://开头的全路径URL用于获取web-pay返回的验证结果

                        v_mid = WestID;
                        v_url = WestBackUrl;
                        // The order number is the whole StrPars string passed to this method, not
                        // a database column.
                        v_oid = StrPars;        //订单号
                        // Float-to-string conversion depends on the current culture, and the lines
                        // below normalise the result to two decimals.
                        v_amount = Convert.ToString(orderamount);                                 //订单金额

                        // "12" becomes "12.00", "12.5" becomes "12.50", and "12.345" becomes
                        // "12.34". Extra digits are truncated, not rounded.
                        string[] amountStr = v_amount.Split('.');
                        if (amountStr.Length < 2)
                        {
                            v_amount = v_amount + ".00";
                        }
                        else
                        {
                            if (amountStr[1].Length == 1)
                            {
                                v_amount = amountStr[0] + "." + amountStr[1] + "0";
                            }
                            if (amountStr[1].Length == 2)
                            {
                                // Two decimals already present, so the value is left as it is.
                                v_amount = Convert.ToString(v_amount);
                            }
                            if (amountStr[1].Length > 2)
                            {
                                v_amount = amountStr[0] + "." + amountStr[1].Substring(0, 2);
                            }
                        }


                        InterPayStr = InterPayStr + "<table border=\"0\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width=485>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"120\"> ";
                        // The form targets a window named "new", so the gateway opens outside the
                        // current page.
                        InterPayStr = InterPayStr + "     <form action=\"http://www.WestPay.com.cn/Pay/WestPayReceiveOrderFromMerchant.asp\" method=\"POST\" name=\"SendOrderToWestPay\"  target=\"new\">";
                        InterPayStr = InterPayStr + "       <input type=\"hidden\" name=\"MerchantID\" value=\"" + v_mid + "\">";
                        InterPayStr = InterPayStr + "       <input type=\"hidden\" name=\"PostBackURL\" value=\"" + v_url + "\">";
                        InterPayStr = InterPayStr + "       <input type=\"hidden\" name=\"OrderNumber\" value=\"" + v_oid + "\">";
                        InterPayStr = InterPayStr + "       <input type=\"hidden\" name=\"OrderAmount\" value=\"" + v_amount + "\">";
                        InterPayStr = InterPayStr + "       <input type=\"submit\" name=\"submit\" value=\"West-Pay在线支付\">";
                        InterPayStr = InterPayStr + "     </form></td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + " <tr>";
                        InterPayStr = InterPayStr + "   <td colspan=2 align=center>本站使用西部支付平台，支持国内60余类银行卡在线实时支付<br>";
                        InterPayStr = InterPayStr + "     <br>";
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table>";
                    }

                    // Code "2" builds a form posting the receiver details and amount to
                    // chinabank/Send.aspx, a path relative to the current page.
                    if (str[i].Trim() == "2")//网银支付
                    {
                        // The recepit column supplies both v_rcvname and v_recipient.
                        string v_rcvname = odds.Tables[0].Rows[0]["recepit"].ToString().Trim();
                        string v_rcvaddr = odds.Tables[0].Rows[0]["address"].ToString().Trim();//收货人地址
                        string v_rcvphone = odds.Tables[0].Rows[0]["usertel"].ToString().Trim();//收货人电话
                        string v_rcvpost = odds.Tables[0].Rows[0]["postcode"].ToString().Trim();//收货人邮编
                        string v_recipient = odds.Tables[0].Rows[0]["recepit"].ToString().Trim();//收货人姓名
                        string comments = odds.Tables[0].Rows[0]["comments"].ToString().Trim();//备注
                        // Adds one percent to the order amount in double arithmetic and formats it
                        // with two decimals. For example, 100 becomes "101.00" and 12.5 becomes
                        // "12.63".
                        string v_amount = (orderamount + orderamount * 0.01).ToString("0.00"); //交易金额
                        string orderAmt = "0"; //运费
                        string v_mobile = "0";

                        //=================【设置选项】========================
                        string pageurl = ChinaBackUrl; //支付成功后跳转页面(绝对地址)
                        string v_mid = ChinaID; //商家号
                        string key = ChinaKey; //商户密钥
                        string v_oid = StrPars;	//商户订单号



                        InterPayStr = InterPayStr + "<table border=\"0\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width=485>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"120\"> ";
                        InterPayStr = InterPayStr + "<form name=\"formbill\" action=\"chinabank/Send.aspx\" method=\"post\">";
                        // StrPars is used as the order id, as in the code "1" block.
                        InterPayStr = InterPayStr + "<input name=\"v_oid\" type=\"hidden\" maxlength=\"64\" value=\"" + StrPars + "\">";
                        // Receiver fields from the database are passed through HtmlAttributeEncode
                        // so quotes and ampersands cannot break the attribute.
                        InterPayStr = InterPayStr + "<input name=\"v_rcvname\" type=\"hidden\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvname) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_rcvpost\" type=\"hidden\" id=\"v_rcvpost\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvpost) + "\">";
                        InterPayStr = InterPayStr + "<input type=\"hidden\" name=\"v_rcvemail\" value=\"buyer@mail.example\">";
                        InterPayStr = InterPayStr + "<input type=\"hidden\" name=\"v_rcvmobile\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvphone) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"remark1\" type=\"hidden\" id=\"remark1\" value=\"" + HttpUtility.HtmlAttributeEncode(comments) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_ordername\" type=\"hidden\" id=\"v_ordername\" value=\"" + HttpUtility.HtmlAttributeEncode(v_recipient) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_orderaddr\" type=\"hidden\" id=\"v_orderaddr\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvaddr) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_ordertel\" type=\"hidden\" id=\"v_ordertel\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvphone) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_orderpost\" type=\"hidden\" id=\"v_orderpost\" value=\"" + HttpUtility.HtmlAttributeEncode(v_rcvpost) + "\">";
                        InterPayStr = InterPayStr + "<input name=\"v_orderemail\" type=\"hidden\" id=\"v_orderemail\" value=\"buyer@mail.example\">";
                        InterPayStr = InterPayStr + "<input name=\"v_ordermobile\" type=\"hidden\" id=\"v_ordermobile\" value=\"13000000000\">";
                        InterPayStr = InterPayStr + "<input name=\"remark2\" type=\"hidden\" id=\"remark2\" value=\"备注2\">";

                        // v_amount here already includes the one percent added above.
                        InterPayStr = InterPayStr + "<input name=\"v_amount\" type=\"hidden\" value=\"" + v_amount + "\" onKeyUp=\"if(isNaN(value))execCommand('undo')\">";
                        InterPayStr = InterPayStr + "<input type=\"submit\" name=\"Submit\" value=\" 网银支付 \">";

                        InterPayStr = InterPayStr + "</form>";
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table>";
                    }

                    // Code "3" builds a signed TenPay request URL and shows it as a text link.
                    if (str[i].Trim() == "3")//财付通支付
                    {
                        //************************
                        //以下信息应该从你的数据库中读取
                        string bargainor_id = "YOUR_TENPAY_BARGAINOR_ID";				                        //商户号
                        string key = TenPayKey;												    //密钥
                        string date = System.DateTime.Now.ToString("yyyyMMdd");
                        // HHmmss gives six characters, and BuildRandomStr is asked for four more.
                        string serial = System.DateTime.Now.ToString("HHmmss") + tenpay.TenpayUtil.BuildRandomStr(4);
                        string sp_billno = odds.Tables[0].Rows[0]["goods"].ToString();
                        //财付通交易单号，规则为：10位商户号+8位时间（YYYYmmdd）+10位流水号
                        string transaction_id = bargainor_id + date + serial;
                        // Appended directly to weburl, so the configured URL needs a trailing
                        // slash.
                        string return_url = publicBll.GetMember(" id=1", "weburl", "config") + "tenpayApp/return_url.aspx";

                        //-------------------------------
                        //设置支付参数
                        //------------------------------- 
                        tenpay.PayRequestHandler reqHandler = new tenpay.PayRequestHandler(this.Context);
                        // Key first, then init, then parameters; getRequestURL is called only
                        // after all parameters are set.
                        reqHandler.setKey(key);              //设置密钥
                        reqHandler.init();
                        reqHandler.setParameter("bargainor_id", bargainor_id);      //商户号	
                        reqHandler.setParameter("sp_billno", sp_billno);        //商户订单号
                        reqHandler.setParameter("transaction_id", transaction_id);     //财付通交易单号
                        reqHandler.setParameter("return_url", return_url); //返回处理地址		
                        reqHandler.setParameter("desc", "订单号：" + transaction_id);       //商品名称
                        // paids as a float times 100 gives the smallest-unit amount. For example,
                        // 12.5 becomes "1250".
                        reqHandler.setParameter("total_fee", Convert.ToString(Convert.ToSingle(odds.Tables[0].Rows[0]["paids"].ToString()) * 100));	                  //总金额,以分为单位

                        string requestUrl = reqHandler.getRequestURL();

                        // The request URL is attribute-encoded so its & separators survive inside
                        // the href.
                        string href = "<a target=\"_blank\" href=\"" + HttpUtility.HtmlAttributeEncode(requestUrl) + "\">财付通支付</a>";
                        InterPayStr = InterPayStr + "<table border=\"0\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width=485>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"120\"> ";
                        InterPayStr = InterPayStr + href;
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table>";
                    }

                    // Code "4" hands all the parameters to AlipayService, which builds the payment
                    // URL.
                    if (str[i].Trim() == "4")//支付宝支付
                    {
                        //合作身份者ID
                        string partner = "YOUR_ALIPAY_PARTNER_ID";
                        //交易安全校验码
                        string key = "YOUR_ALIPAY_KEY";

                        //请一定使用您的签约支付宝邮箱
                        string seller_email = sellerEmail;

                        //字符编码格式
                        string _input_charset = "gbk";

                        //交易结果异步通知页面
                        //服务器异步通知页面路径，一定要写绝对路径
                        string notify_url = "http://www.shop.example/js_vs2005_gb/notify_url.aspx";

                        //客户交易完成后自动返回页面
                        string return_url = publicBll.GetMember(" id=1", "weburl", "config") + "js_vs2005_gb/return_url.aspx";

                        //客户看到的订单详细页面
                        string show_url = "http://www.shop.example/myorder.aspx";

                        //签名方式
                        string sign_type = "MD5";

                        //防钓鱼申请方式：0(本地,无法开通获得openTime.XML,有可能造成钓鱼网站威胁) 
                        //1(远程,需确保网站带宽到国外无问题,支付宝文档要求参考http://b.alipay.com/order/techService.htm)
                        string anti_phishing_key_method = "0";

                        //商户订单号
                        string out_trade_no = odds.Tables[0].Rows[0]["goods"].ToString();
                        //订单名称
                        string subject = odds.Tables[0].Rows[0]["goods"].ToString();

                        //订单描述
                        string body = "订单描述备注";

                        //付款金额
                        string price = odds.Tables[0].Rows[0]["paids"].ToString();

                        //付款方式
                        string logistics_payment = "bankPay";

                        //默认网银
                        string logistics_type = "CMB";

                        string timestamp = "";
                        string exter_invoke_ip = "";
                        // anti_phishing_key_method is fixed at "0", so the timestamp query is
                        // skipped and both values stay empty.
                        if (anti_phishing_key_method == "1")
                        {
                            timestamp = AlipayClass.AlipayFunction.Query_timestamp(partner);
                            exter_invoke_ip = "";
                        }
                        //系统将此参数传过去，支付宝直接传回，不影响支付逻辑，可方便商户定位订单信息，不是必填项
                        string extra_common_param = "会员：20100529001";
                        string buyer_email = "";
                        string extend_param = "";
                        //广告链接
                        string flag_url = "";
                        //广告图片名字
                        string flag_url_pic = "";


                        //构造即时到帐接口
                        AlipayClass.AlipayService alipayService = new AlipayClass.AlipayService(
                                              partner, seller_email, return_url, notify_url,
                                              show_url, out_trade_no, subject, body, price, logistics_payment,
                                              logistics_type, timestamp, exter_invoke_ip, extra_common_param,
                                              buyer_email, extend_param,
                                              flag_url, flag_url_pic,
                                            key, _input_charset, sign_type);


                        // Create_url returns the URL, which is then attribute-encoded into the
                        // image link.
                        string sHtmlText = alipayService.Create_url();
                        string href = "<a href=\"" + HttpUtility.HtmlAttributeEncode(sHtmlText) + "\"><img border='0' src='Admin/images/alipay.gif' /></a>";
                        InterPayStr = InterPayStr + "<table border=\"0\" cellspacing=\"1\" cellpadding=\"0\" align=\"center\" valign=absmiddle width=485>";
                        InterPayStr = InterPayStr + "  <tr>";
                        InterPayStr = InterPayStr + "   <td align=\"center\" width=\"50%\" height=\"120\"> ";
                        InterPayStr = InterPayStr + href;
                        InterPayStr = InterPayStr + "   </td>";
                        InterPayStr = InterPayStr + " </tr>";
                        InterPayStr = InterPayStr + "</table>";
                    }
                }
            }
            // Replaces every "InterPay" token in the input with the concatenated blocks. If no
            // code matched, the token is simply removed.
            StrPars = StrPars.Replace("InterPay", InterPayStr);
            return StrPars;
        }



    }

}
