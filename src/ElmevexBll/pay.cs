using System;
using System.Data;
namespace ElmevexBll
{
    /// <summary>
    /// pay 在线支付设置
    /// </summary>
    public class pay
    {
        /// <summary>
        /// 支付设置列表
        /// </summary>
        /// <param name="StrWhere">条件，空串时为全部</param>
        /// <returns></returns>
        public DataSet GetList(string StrWhere)
        {
            string StrSql = "Select * from pay";
            if (StrWhere != "")
                StrSql = StrSql + " where " + StrWhere;
            return new GetPublic().GetList(StrSql);
        }
    }
}
