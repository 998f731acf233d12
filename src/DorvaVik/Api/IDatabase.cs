/*
 * Lists the database kinds a publishing plugin can target and declares the contract for writing
 * one collected record, given as field-name and value pairs, through a connection string.
 */
using System;
using System.Collections.Generic;

namespace DorvaVik.Api
{
    public enum DatabaseType
    {
        Access,
        MySql,
        SqlServer,
        Sqlite,
        MongoDb,
        Oracle,
    }

    /// <summary>
    /// 数据发布接口
    /// </summary>
    public interface IDatabase : ICloneable, IDisposable
    {
        DatabaseType DatabaseType { get; set; }

        string ConnectStr { get; set; }

        string DatabasePrefix { get; set; }

        /// <summary>
        /// 采集点和肉丝权限使用
        /// </summary>
        string ModuleData { get; set; }

        bool Import(Dictionary<string, string> data, ref string error);
    }
}
