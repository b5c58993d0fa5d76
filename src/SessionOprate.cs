using System;
using System.Web;
namespace SessionOprate
{
    /// <summary>
    /// Shopper 已登录的会员
    /// </summary>
    [Serializable]
    public class Shopper
    {
        public string username;
    }

    /// <summary>
    /// SessionOprate 会话中的登录信息
    /// </summary>
    public class SessionOprate
    {
        /// <summary>
        /// 当前登录的会员，未登录时为 null
        /// </summary>
        public static Shopper Shop
        {
            get { return (Shopper)HttpContext.Current.Session["Shop"]; }
            set { HttpContext.Current.Session["Shop"] = value; }
        }
    }
}
