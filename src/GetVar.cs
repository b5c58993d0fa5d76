using System;
using System.Configuration;
namespace LoadTemplate
{
    /// <summary>
    /// GetVar 站点变量
    /// </summary>
    public class GetVar
    {
        /// <summary>
        /// 获取模板皮肤目录(应用程序相对路径)，Web.config 的 TemDir 未设置时为 ~/TemHtml/Blank
        /// </summary>
        /// <returns></returns>
        public string GetTem()
        {
            string TemDir = ConfigurationManager.AppSettings["TemDir"];
            if (string.IsNullOrEmpty(TemDir))
                TemDir = "~/TemHtml/Blank";
            return TemDir;
        }
    }
}
