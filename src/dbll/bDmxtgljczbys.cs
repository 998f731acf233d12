/*
 * Looks up the standard item for an instrument result by joining the mapping table to
 * dm_xtgl_hyjcxm on yhid and ywsx, with all six inputs bound as parameters.
 */
using System;
using System.Collections.Generic;
using JDBGeneral;
using db;

namespace dbll
{
    /// <summary>
    /// dm_xtgl_jczbys: 单位的检查指标映射, 仪器 + 指标代码 + 指标名称 对应到标准检查项目 (dm_xtgl_hyjcxm.ywsx)
    /// </summary>
    public class bDmxtgljczbys
    {
        /// <summary>
        /// 该仪器该指标映射到的标准检查项目, 没有则 null
        /// </summary>
        public static dm_xtgl_hyjcxm GetLisBzMode(string yhid, string dwid, string jclx, string instrumentName, string indicatorName, string indicatorCode)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = yhid;
            values["dwid"] = dwid;
            values["jclx"] = jclx;
            values["yqmc"] = instrumentName;
            values["zbmc"] = indicatorName;
            values["zbdm"] = indicatorCode;
            // Only xm columns are selected, so DalModel.Query fills a dm_xtgl_hyjcxm from them.
            List<dm_xtgl_hyjcxm> list = DalModel.Query<dm_xtgl_hyjcxm>(DbHelper.CreateCommand("select xm.* from " + DbHelper._DM + ".dbo.dm_xtgl_jczbys ys inner join " + DbHelper._DM + ".dbo.dm_xtgl_hyjcxm xm on xm.yhid=ys.yhid and xm.ywsx=ys.ywsx" +
                " where ys.yhid=@yhid and ys.dwid=@dwid and ys.jclx=@jclx and ys.yqmc=@yqmc and ys.zbmc=@zbmc and ys.zbdm=@zbdm", values));
            // With several matching mappings the first row wins, and there is no order by to fix
            // which.
            return list.Count > 0 ? list[0] : null;
        }
    }
}
