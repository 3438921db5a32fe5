/*
 * Declares the contract for a database connection type. It has read-write connection settings,
 * write methods that take either an Entity or a SQL string with a params argument list and return
 * an int, and read methods that return a scalar, rows, a paged result, a data reader or a DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Cara
{
    /// <summary>
    /// 连接类的接口类
    /// </summary>
    public interface InterfaceConnection 
    {

        // abstract 抽象属性
        string Name { get; set; }
        string Host { get; set; }
        string User { get; set; }
        string Password { get; set; }
        int Port { get; set; }
        string Catalog { get; set; }
        string Type { get; set; }

        #region -------- Entity操作  -----------

        /// <summary>
        /// 新增
        /// </summary>
        int Add(Entity entity);

        int Add(string sql, params object[] paramList);

        /// <summary>
        /// 删除
        /// </summary>
        int Delete(Entity entity);

        int Delete(string sql, params object[] paramList);

        /// <summary>
        /// 修改
        /// </summary>
        int Update(Entity entity);

        int Update(string sql, params object[] paramList);

        #endregion


        #region -------- 读取方法  -----------

        object GetScalar(string sql, params object[] paramList);

        List<DataRow> GetDataList(string sql, params object[] paramList);

        DataRow GetOne(string sql, params object[] paramList);

        /// <summary>
        /// Returns the rows together with an int and a string; the interface alone does not define
        /// what those two values hold.
        /// </summary>
        Tuple<List<DataRow>, int, string> GetPageDataList(string sql, params object[] paramList);

        string GetPageSqlString(string tablename, string fields, string wheres, string orderby, string limits);

        IDataReader GetReader(string sql, params object[] paramList);

        DataSet GetDataSet(string sql, params object[] paramList);

        #endregion

    }

}
