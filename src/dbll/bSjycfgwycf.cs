/*
 * Data access for sj_ycf_gwycf (key gwycfid), plus a callback that attaches a reported risk factor
 * code to a ycfid's high-risk case. It reads the factor from dm_xtgl_ycf_gwys, loads or creates
 * the case row, raises its topcolor by the Colors ranking, and adds a sj_ycf_gwycf_gwys row unless
 * that factor is already linked. All reads happen first; every write is only queued as SQL text,
 * and the queued statements go together to one DbHelper.ExecuteSqlTran call at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JDBGeneral;
using db;

namespace dbll
{
    public class bSjycfgwycf : DalBase<bSjycfgwycf, sj_ycf_gwycf>
    {
        public bSjycfgwycf() : base(DbHelper._FN, "sj_ycf_gwycf", "gwycfid") { }

        /// <summary>
        /// Ranks colours by position: Array.IndexOf gives 0 for yellow up to 3 for purple, and -1
        /// for any other string, including null.
        /// </summary>
        private static readonly string[] Colors = { "yellow", "orange", "red", "purple" };

        /// <summary>
        /// 医院写入的高危因素 ysdm 加入孕产妇的高危专案 (gwycfid 为空时新建一个); 因素颜色高于专案的 topcolor 时升级 (紫 > 红 > 橙 > 黄), 不降级.
        /// 因素库 (dm_xtgl_ycf_gwys) 中没有的代码不处理; 专案中已有的因素不重复添加
        /// </summary>
        public static void gwycfGwysAddCallBack(loginCzy Czy, string ycfid, string gwycfid, string ysdm)
        {
            // An unknown ysdm makes the whole call a no-op: nothing is created, upgraded, logged
            // or linked.
            dm_xtgl_ycf_gwys ys = bDmxtglycfgwys.GetModel(Czy.yhid, ysdm);
            if (ys == null)
            {
                return;
            }
            ArrayList sqlList = new ArrayList();
            // An empty gwycfid, or one with no matching row, leads to a new case under a freshly
            // generated id rather than the passed one.
            sj_ycf_gwycf gwycf = string.IsNullOrEmpty(gwycfid) ? null : GetModel(Czy.yhid, gwycfid);
            if (gwycf == null)
            {
                sj_ycf_jbzl jbzl = bSjycfjbzl.GetModel(Czy.yhid, ycfid);
                gwycf = new sj_ycf_gwycf();
                gwycf.yhid = Czy.yhid;
                gwycf.gwycfid = JImportData.GetTableid(Czy.dwid);
                gwycf.ycfid = ycfid;
                // bh stays null when ycfid has no sj_ycf_jbzl row.
                gwycf.bh = jbzl == null ? null : jbzl.ycfbh;
                gwycf.gwjdrq = DateTime.Now;
                gwycf.gwjdys = Czy.xm;
                gwycf.gwjdysid = Czy.czyid;
                gwycf.gwjdyyid = Czy.dwid;
                gwycf.gldwid = Czy.dwid;
                gwycf.topcolor = ys.ys;
                gwycf.gwza = true;
                gwycf.gwja = false;
                gwycf.gwzg = false;
                gwycf.dwid = Czy.dwid;
                gwycf.zt = 0;
                gwycf.last_modified = DateTime.Now;
                sqlList.Add(AddSql(gwycf));
                sqlList.Add(bRzsjycfgwycf.WrieteRzSql(gwycf, Czy, "add", "医院高危因素回写"));
            }
            else if (Array.IndexOf(Colors, ys.ys) > Array.IndexOf(Colors, gwycf.topcolor))
            {
                // Upgrade only: topcolor orange (1) with a red (2) factor is raised, red with a
                // yellow factor is kept, a topcolor outside Colors (-1) is raised by any listed
                // colour, and a factor colour outside Colors never raises anything. The edit log
                // SQL is built before topcolor is overwritten.
                sqlList.Add(bRzsjycfgwycf.WrieteRzSql(gwycf, Czy, "edit", "医院高危因素回写"));
                gwycf.topcolor = ys.ys;
                gwycf.last_modified = DateTime.Now;
                sqlList.Add(UpdateSql(gwycf));
            }
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["yhid"] = Czy.yhid;
            values["gwycfid"] = gwycf.gwycfid;
            values["ysid"] = ys.dm;
            // The duplicate check reads the database before any queued SQL runs, so for a case
            // created in this call it always finds nothing and the factor is always added.
            if (DalModel.Query<sj_ycf_gwycf_gwys>(DbHelper.CreateCommand("select * from " + DbHelper._FN + ".dbo.sj_ycf_gwycf_gwys where yhid=@yhid and gwycfid=@gwycfid and ysid=@ysid", values)).Count == 0)
            {
                sj_ycf_gwycf_gwys mx = new sj_ycf_gwycf_gwys();
                mx.yhid = Czy.yhid;
                mx.gwycfysid = JImportData.GetTableid(Czy.dwid);
                mx.gwycfid = gwycf.gwycfid;
                mx.gwlb = ys.ys;
                mx.gwys = ys.mc;
                // ysid takes the factor's dm, the value the duplicate check compares, while ysdm
                // takes its jb.
                mx.ysid = ys.dm;
                mx.ysdm = ys.jb;
                mx.fxrq = DateTime.Now;
                mx.zdyyid = Czy.dwid;
                mx.zdys = Czy.xm;
                mx.zdysid = Czy.czyid;
                mx.gwzg = "存在";
                mx.zg = false;
                mx.kyyx = false;
                mx.dwid = Czy.dwid;
                mx.zt = 0;
                mx.last_modified = DateTime.Now;
                sqlList.Add(bSjycfgwycfgwys.AddSql(mx));
            }
            // When the factor is already linked and no upgrade is due, the list reaching this call
            // is empty.
            DbHelper.ExecuteSqlTran(sqlList);
        }
    }
}
