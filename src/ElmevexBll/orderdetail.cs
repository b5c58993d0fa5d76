using System;
using System.Data;
namespace ElmevexBll
{
    /// <summary>
    /// orderdetail 订单
    /// </summary>
    public class orderdetail
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        /// <param name="StrWhere">条件</param>
        /// <param name="StrOrder">排序，空串时不排序</param>
        /// <returns></returns>
        public DataSet GetList(string StrWhere, string StrOrder)
        {
            string StrSql = "Select * from orderdetail where " + StrWhere;
            if (StrOrder != "")
                StrSql = StrSql + " order by " + StrOrder;
            return new GetPublic().GetList(StrSql);
        }
    }
}
