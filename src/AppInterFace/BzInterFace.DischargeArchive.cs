/*
 * Turns one discharge payload from the hospital system (the JObject Obj) into a batch of SQL
 * statements across the maternal-care tables. The statements go into List and their log entries
 * into ListRz; nothing is executed here. Each section looks for an existing row first, reuses the
 * newest match, and otherwise builds a new row and queues AddSql plus an "add" log. The sections
 * run in a fixed order because each one hands its keys to the next: grid, then kxxid, then ycfid,
 * then ckid. The method returns the archive model, whether it was found or created.
 */
using db;
using dbll;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using eroStandComm;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        #region 产科出院
        /// <summary>
        /// 产科患者信息写入_产后出科
        /// </summary>
        /// <param name="yhid">医院代码</param>
        /// <param name="dwid">单位代码</param>
        /// <param name="sfz_hm">身份证号及证件号</param>
        /// <param name="Czy">操作对象</param>
        /// <param name="Obj">主体数据</param>
        /// <param name="List">需要批量执行的命令集</param>
        /// <param name="ListRz">执行日志</param>
        private static sj_ycf_jbzl PatienLHInfoWriteModel(string yhid, string dwid, string sfz_hm, loginCzy Czy, JObject Obj, ArrayList List, ArrayList ListRz)
        {
            // Unit record for the calling hospital. Only the null check that sets hjfl tolerates a
            // missing row; later steps read hjg.dqid, hjg.dwid and hjg.mc directly, so it must
            // exist for a new patient.
            dm_xtgl_dwdm hjg = bDmxtgldwdm.GetModel(yhid, dwid);

            // Pending rows for this patient and unit (zt=0) in the HIS-side sj_his_writegwys
            // table. Their count sets the archive's gwycf flag, and a non-empty result is the only
            // thing that turns on the colour-level section further down.
            JArray hisGwys = DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_writegwys where patientId='" + EscapeSqlLiteral(Obj["patientId"].ToString()) + "' and dwid='" + EscapeSqlLiteral(dwid) + "' and zt=0");

            #region 初检
            // 初检
            bool AddChujianBaoCun = false;
            sj_fybj_grxx modelChuJian;
            // Matches on ID number only, ordered by last_modified descending, so the first element
            // is the most recently touched personal record.
            List<sj_fybj_grxx> chuJianList = bSjfybjgrxx.GetModelFilter(yhid, " and sfz_hm='" + EscapeSqlLiteral(sfz_hm) + "' order by last_modified desc");

            // 初检更新
            if (chuJianList.Count > 0)
            {
                // 初检变更
                modelChuJian = chuJianList[0];
                // The edit log is queued before any field below changes, and before the UpdateSql
                // that comes later in this section.
                ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(modelChuJian, Czy, "edit", "产科出院信息变更"));
            }
            else
            {
                // 初检新增
                modelChuJian = new sj_fybj_grxx();
                modelChuJian.yhid = yhid;
                // A new personal record gets a fresh grid from GetTableid(dwid). The card,
                // archive, referral and admission rows below all carry this grid.
                modelChuJian.grid = JImportData.GetTableid(dwid);

                // 基本资料
                modelChuJian.xm = Obj["patientName"] == null ? "未知" : Obj["patientName"].ToString();
                modelChuJian.xb = "女";
                modelChuJian.sfz_lx = "居民身份证";
                modelChuJian.sfz_hm = Obj["idCard"] == null ? string.Empty : Obj["idCard"].ToString();
                modelChuJian.csrq = JString.IdCardtoDate(modelChuJian.sfz_hm);
                // Household status compares the first six characters of the unit's dqid with the
                // first six of the ID number. Both strings need at least six characters; with no
                // unit row, the status falls back to "非户籍".
                modelChuJian.hjfl = hjg == null ? "非户籍" : hjg.dqid.Substring(0, 6) == modelChuJian.sfz_hm.Substring(0, 6) ? "户籍" : "非户籍";
                modelChuJian.mz = "汉族";
                modelChuJian.whcd = "本科";
                modelChuJian.gj = "中国";

                // 户籍地址 行政区划
                dm_xtgl_xzdq dmxzdq = bDmxtglxzdq.GetModel(yhid, modelChuJian.sfz_hm.Substring(0, 6));
                if (dmxzdq == null)
                {
                    dmxzdq = bDmxtglxzdq.GetModel(yhid, hjg.dqid);
                }
                modelChuJian.hkdz_dqid = dmxzdq.dqid;
                modelChuJian.hkdz_arrdqid = dmxzdq.arrdqid;
                modelChuJian.hkdz_dqfhmc = dmxzdq.dqfhmc;

                // 家庭住址 行政区划
                dmxzdq = bDmxtglxzdq.GetModel(yhid, hjg.dqid);
                modelChuJian.jtzz_dqid = dmxzdq.dqid;
                modelChuJian.jtzz_arrdqid = dmxzdq.arrdqid;
                modelChuJian.jtzz_dqfhmc = dmxzdq.dqfhmc;

                // 建册后续处理
                modelChuJian.yjs_cc = 13;
                modelChuJian.yjs_jq = "4";
                modelChuJian.yjs_zq = "25";
                modelChuJian.yjs_s = "红";
                modelChuJian.yjs_l = "中";
                modelChuJian.yjs_tj = "有";
                modelChuJian.yjs_xk = "无";
                modelChuJian.yjs_jj = false;

                // 产科
                modelChuJian.ycs_yc = 1;
                modelChuJian.ycs_cc = 0;

                modelChuJian.zt = 0;
                modelChuJian.dwid = dwid;
                modelChuJian.last_modified = DateTime.Now;
                AddChujianBaoCun = true;
            }

            // 顺产重修改建档阴道自然则记录阴道自然
            if (Obj["fmfs"] != null)
            {
                if (Obj["fmfs"].ToString().IndexOf("剖") > -1)
                {
                    // A counter still equal to DefaultValue.DefaultValueForByte is treated as
                    // unset and becomes 1; otherwise it grows by one, so 2 becomes 3.
                    modelChuJian.ycs_pgc = modelChuJian.ycs_pgc == DefaultValue.DefaultValueForByte ? Convert.ToByte(1) : Convert.ToByte(modelChuJian.ycs_pgc + 1);
                }
                else if (Obj["fmfs"].ToString().IndexOf("自然") > -1)
                {
                    modelChuJian.ycs_ydzc = modelChuJian.ycs_ydzc == DefaultValue.DefaultValueForByte ? Convert.ToByte(1) : Convert.ToByte(modelChuJian.ycs_ydzc + 1);
                }
                else
                {
                    modelChuJian.ycs_ssc = modelChuJian.ycs_ssc == DefaultValue.DefaultValueForByte ? Convert.ToByte(1) : Convert.ToByte(modelChuJian.ycs_ssc + 1);
                }
                // Gestational weeks under 37 also bump ycs_zc. Convert.ToInt32 turns a missing
                // fmyz2 token into 0, which also takes this branch.
                if (Convert.ToInt32(Obj["fmyz2"]) < 37)
                {
                    modelChuJian.ycs_zc = modelChuJian.ycs_zc == DefaultValue.DefaultValueForByte ? Convert.ToByte(1) : Convert.ToByte(modelChuJian.ycs_zc + 1);
                }
            }

            // 新生儿冲正
            modelChuJian.ycs_st = modelChuJian.ycs_st == DefaultValue.DefaultValueForByte ? Convert.ToByte(Obj["st"]) : Convert.ToByte(modelChuJian.ycs_st + Convert.ToInt32(Obj["st"]));
            modelChuJian.ycs_sc = modelChuJian.ycs_sc == DefaultValue.DefaultValueForByte ? Convert.ToByte(Obj["sc"]) : Convert.ToByte(modelChuJian.ycs_sc + Convert.ToInt32(Obj["sc"]));
            modelChuJian.ycs_xsesw = modelChuJian.ycs_xsesw == DefaultValue.DefaultValueForByte ? Convert.ToByte(Obj["sw"]) : Convert.ToByte(modelChuJian.ycs_xsesw + Convert.ToInt32(Obj["sw"]));
            // fmfs and fmsj must be present from here on, because both are dereferenced without a
            // null check.
            modelChuJian.ycs_mcfmfs = Obj["fmfs"].ToString();
            modelChuJian.ycs_mcfmsj = Convert.ToDateTime(Obj["fmsj"].ToString());

            // A new personal record is inserted and logged as "add". An existing one only gets an
            // UpdateSql, since its edit log was queued when it was loaded.
            if (AddChujianBaoCun)
            {
                List.Add(bSjfybjgrxx.AddSql(modelChuJian));
                ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(modelChuJian, Czy, "add", "产科出院信息新增"));
            }
            else
            {
                List.Add(bSjfybjgrxx.UpdateSql(modelChuJian));
            }
            #endregion

            #region 卡
            sj_fybj_kxx modelKa = new sj_fybj_kxx();

            // 查询
            List<sj_fybj_kxx> datKaModel = bSjfybjkxx.GetModelFilter(yhid, " and grid='" + EscapeSqlLiteral(modelChuJian.grid) + "' and patientid='" + EscapeSqlLiteral(Obj["patientId"].ToString()) + "' and fkdwid='" + EscapeSqlLiteral(dwid) + "'");
            if (datKaModel.Count > 0)
            {
                modelKa = datKaModel[0];
            }
            else
            {
                modelKa.yhid = yhid;
                modelKa.kxxid = JImportData.GetTableid(dwid);
                modelKa.grid = modelChuJian.grid;
                modelKa.patientid = Obj["patientId"].ToString();
                modelKa.rylb = "ycf";
                modelKa.klx = "jzk";
                // A card number of "-" in Obj means none was issued, and it is stored as "未发卡".
                modelKa.kh = Obj["no"].ToString() == "-" ? "未发卡" : Obj["no"].ToString();
                modelKa.fkdwid = hjg.dwid;
                modelKa.fkdwmc = hjg.mc;
                modelKa.fkrq = DateTime.Now;
                modelKa.fkr = "IFS";
                modelKa.zxk = false;
                modelKa.zt = 0;
                modelKa.dwid = hjg.dwid;
                modelKa.last_modified = DateTime.Now;

                List.Add(bSjfybjkxx.AddSql(modelKa));
                ListRz.Add(bRzsjfybjkxx.WrieteRzSql(modelKa, Czy, "add", "产科出院信息新增"));
            }

            #endregion

            #region 基本资料
            bool AddBaoCunJbzl = false;
            sj_ycf_jbzl modelJbzl = new sj_ycf_jbzl();

            // Reuses an archive only when it has the same ID number and unit, zt=0 and ja=0, and a
            // jdrq no earlier than three months before the delivery time. It takes the latest jdrq
            // first. Older archives are ignored, so a new one gets created.
            List<sj_ycf_jbzl> datCfJbzl = bSjycfjbzl.GetModelFilter(Czy.yhid, " and sfz_hm='" + EscapeSqlLiteral(Obj["idCard"]?.ToString()) + "' and jdyyid='" + EscapeSqlLiteral(dwid) + "' and jdrq>='" + Convert.ToDateTime(Obj["fmsj"]).AddMonths(-3).ToString() + "' and zt=0  and ja=0 order by jdrq desc");
            if (datCfJbzl.Count > 0)
            {
                modelJbzl = datCfJbzl[0];
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(modelJbzl, Czy, "edit", "产科出院信息变更"));
            }
            else
            {
                modelJbzl = new sj_ycf_jbzl();

                modelJbzl.yhid = Czy.yhid;
                modelJbzl.grid = modelChuJian.grid;
                modelJbzl.ycfid = JImportData.GetTableid(Czy.dwid);
                modelJbzl.zt = 0;
                modelJbzl.dwid = Czy.dwid;
                modelJbzl.jd = false;
                // Both ycfbh and kh are "99" plus Obj["no"], for example "12345" gives "9912345".
                // When no is "-", the suffix is the current time as yyMMddHHmmss instead.
                modelJbzl.ycfbh = Obj["no"].ToString() == "-" ? "99" + DateTime.Now.ToString("yyMMddHHmmss") : "99" + Obj["no"].ToString();
                modelJbzl.kxxid = modelKa.kxxid;
                modelJbzl.kh = Obj["no"].ToString() == "-" ? "99" + DateTime.Now.ToString("yyMMddHHmmss") : "99" + Obj["no"].ToString();

                modelJbzl.xm = modelChuJian.xm;
                modelJbzl.lxdh = (Obj["phone"]).ToString();
                modelJbzl.yc = modelChuJian.ycs_yc;
                // cc is one less than the personal record's ycs_cc when that count is positive,
                // and 1 otherwise.
                modelJbzl.cc = modelChuJian.ycs_cc > 0 ? Convert.ToByte(Convert.ToInt32(modelChuJian.ycs_cc) - 1) : Convert.ToByte(1);
                modelJbzl.sfz_lx = modelChuJian.sfz_lx;
                modelJbzl.sfz_hm = modelChuJian.sfz_hm;
                if (string.IsNullOrEmpty(modelJbzl.sfz_lx) && !string.IsNullOrEmpty(modelJbzl.sfz_hm))
                {
                    modelJbzl.sfz_lx = "居民身份证";
                }

                modelJbzl.csrq = modelChuJian.csrq;
                string text = string.Empty;
                int n = 0;
                string unit = string.Empty;
                // The mother's age at delivery comes from GetYzNlYl in "nl" mode. Its integer
                // output n must fit in a byte.
                JString.GetYzNlYl("nl", modelJbzl.csrq, Convert.ToDateTime(Obj["fmsj"].ToString()), out text, out n, out unit);
                modelJbzl.nl = Convert.ToByte(n);
                modelJbzl.mz = modelChuJian.mz;
                modelJbzl.whcd = modelChuJian.whcd;
                // An empty marriageState defaults to "已婚"; the key itself must be present.
                modelJbzl.hyzk = string.IsNullOrEmpty(Obj["marriageState"].ToString()) ? "已婚" : Obj["marriageState"].ToString();
                modelJbzl.gj = modelChuJian.gj;

                modelJbzl.rsfs = "自然妊娠";

                // 计算几个月
                string yz = Obj["fmyz"].ToString();
                string[] yzArr = yz.Split('+');
                int zjzyz = Convert.ToInt32(yzArr[0]) * 7;
                if (yzArr.Length > 1)
                {
                    zjzyz += Convert.ToInt32(yzArr[1]);
                }
                modelJbzl.mcyj = Convert.ToDateTime(Obj["fmsj"].ToString()).AddDays(-zjzyz);
                modelJbzl.ycq = modelJbzl.mcyj.AddDays(280);
                modelJbzl.jdrq = Convert.ToDateTime(Obj["beHosDate"].ToString());
                // jdyz is the interval from mcyj to the admission date, produced by GetYzNlYl in
                // "yz" mode. jdyz2 keeps only the integer before '+', and is left unset when the
                // text is empty.
                JString.GetYzNlYl("yz", modelJbzl.mcyj, modelJbzl.jdrq, out text, out n, out unit);
                modelJbzl.jdyz = text;
                if (!string.IsNullOrEmpty(modelJbzl.jdyz))
                {
                    modelJbzl.jdyz2 = Convert.ToInt32(modelJbzl.jdyz.Split('+')[0]);
                }
                modelJbzl.jdyyid = hjg.dwid;
                modelJbzl.jdyy = hjg.mc;
                modelJbzl.jdysid = "产科出院";
                modelJbzl.jdys = "产科出院";
                modelJbzl.hkdz_arrdqid = modelChuJian.hkdz_arrdqid;
                modelJbzl.hkdz_dqid = modelChuJian.hkdz_dqid;
                modelJbzl.hkdz_dqfhmc = modelChuJian.hkdz_dqfhmc;
                modelJbzl.hkdz_mx = modelChuJian.hkdz_mx;
                modelJbzl.jtzz_arrdqid = modelChuJian.jtzz_arrdqid;
                modelJbzl.jtzz_dqid = modelChuJian.jtzz_dqid;
                modelJbzl.jtzz_dqfhmc = modelChuJian.jtzz_dqfhmc;
                modelJbzl.jtzz_mx = modelChuJian.jtzz_mx;

                // 归属地
                bSjycfjbzl.jbzlGsdWrite(modelJbzl, Czy);
                modelJbzl.zz = false;
                modelJbzl.sbsc = false;
                modelJbzl.gwycf = hisGwys.Count > 0;
                modelJbzl.zzrc = false;
                modelJbzl.ja = false;

                modelJbzl.bz = "未建档产妇出院自动建立档案";
                modelJbzl.last_modified = DateTime.Now;
                AddBaoCunJbzl = true;
            }
            // These flags are refreshed even on an existing archive. gwycf is set when any
            // high-risk factors arrived in this call.
            modelJbzl.gwycf = modelJbzl.gwycf || hisGwys.Count > 0;
            modelJbzl.ckdj = true;
            modelJbzl.ckdj_fmrq = Convert.ToDateTime(Obj["fmsj"].ToString());

            // Insert plus "add" log for a new archive, or UpdateSql for a reused one. In both
            // cases the refreshed gwycf, ckdj and ckdj_fmrq values above are included.
            if (AddBaoCunJbzl)
            {
                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(modelJbzl, Czy, "add", "产后出院登记"));
                List.Add(bSjycfjbzl.AddSql(modelJbzl));
            }
            else
            {
                List.Add(bSjycfjbzl.UpdateSql(modelJbzl));
            }


            #endregion

            #region 基本情况
            // The basic-situation row is keyed by yhid and ycfid. It is created once and never
            // updated here. Its lxr and lxr_gx also feed the referral record built below.
            sj_ycf_jbqk modelJbqk = bSjycfjbqk.GetModel(modelJbzl.yhid, modelJbzl.ycfid);
            if (modelJbqk == null)
            {
                modelJbqk = new sj_ycf_jbqk();
                modelJbqk.yhid = modelJbzl.yhid;
                modelJbqk.ycfid = modelJbzl.ycfid;
                modelJbqk.dwid = modelJbzl.jdyyid;
                modelJbqk.zt = 0;
                modelJbqk.bbh = DateTime.Now;
                modelJbqk.last_modified = DateTime.Now;
                // contactsName must be present. When it is non-empty, the contact and relation are
                // stored, and a relation of "配偶" also fills ar_xm. When it is empty, ar_xm becomes
                // "/".
                if (!string.IsNullOrEmpty(Obj["contactsName"].ToString()))
                {
                    modelJbqk.lxr = Obj["contactsName"].ToString();
                    modelJbqk.lxr_gx = Obj["contactsRelations"].ToString();
                    if (modelJbqk.lxr_gx == "配偶")
                    {
                        modelJbqk.ar_xm = modelJbqk.lxr;
                    }
                }
                else
                {
                    modelJbqk.ar_xm = "/";
                }
                List.Add(bSjycfjbqk.AddSql(modelJbqk));
                ListRz.Add(bRzsjycfjbqk.WrieteRzSql(modelJbqk, Czy, "add", "产后出院登记"));
            }
            #endregion

            #region 高危产妇
            if (hisGwys.Count > 0)
            {
                bool AddGaoWei = false;
                List<dm_xtgl_ycf_gwys> thynGaoWei = new List<dm_xtgl_ycf_gwys>();
                string tmpGwjb = string.Empty;
                // Factors whose ysdm is not configured in dm_xtgl_ycf_gwys are skipped. The rest
                // set tmpGwjb to the highest colour seen, ranked purple > red > orange > yellow.
                // For example, orange then purple then red ends at "purple". Yellow is assigned
                // only while nothing else has been recorded.
                foreach (JObject objTmp in hisGwys)
                {
                    dm_xtgl_ycf_gwys modelYnPeizhi = bDmxtglycfgwys.GetModel(yhid, objTmp["ysdm"].ToString());
                    if (modelYnPeizhi != null)
                    {
                        if (modelYnPeizhi.ys == "purple" && tmpGwjb != "purple")
                        {
                            tmpGwjb = "purple";
                        }
                        else if (modelYnPeizhi.ys == "red" && tmpGwjb != "purple" && tmpGwjb != "red")
                        {
                            tmpGwjb = "red";
                        }
                        else if (modelYnPeizhi.ys == "orange" && tmpGwjb != "purple" && tmpGwjb != "red" && tmpGwjb != "orange")
                        {
                            tmpGwjb = "orange";
                        }
                        else if (tmpGwjb == string.Empty)
                        {
                            tmpGwjb = "yellow";
                        }
                        // The loaded config object's last_modified is overwritten in memory with
                        // the factor's writeTime. That value is later used as the detail row's
                        // fxrq and qzyx_sj. No statement is queued for the config row itself.
                        modelYnPeizhi.last_modified = Convert.ToDateTime(objTmp["writeTime"].ToString());
                        thynGaoWei.Add(modelYnPeizhi);
                    }
                }

                // 判断建档时该产妇已有高危
                sj_ycf_gwycf modelGwycf = new sj_ycf_gwycf();
                // An open colour-level record (gwja=0) for this archive is reused, newest gwjdrq
                // first, and only new factor details are attached to it.
                List<sj_ycf_gwycf> datGwycf = bSjycfgwycf.GetModelFilter(yhid, " and ycfid='" + EscapeSqlLiteral(modelJbzl.ycfid) + "' and gwja=0 order by gwjdrq desc");
                if (datGwycf.Count > 0)
                {
                    // 高危存在
                    modelGwycf = datGwycf[0];
                    List.Add(bRzsjycfgwycf.WrieteRzSql(modelGwycf, Czy, "edit", "产科出院登记"));
                    // topcolor can only rise, never fall. An existing "red" stays red when the
                    // incoming level is "orange", and becomes purple only if the incoming level is
                    // "purple".
                    if (tmpGwjb == "purple" && modelGwycf.topcolor != "purple")
                    {
                        modelGwycf.topcolor = "purple";
                    }
                    else if (tmpGwjb == "red" && modelGwycf.topcolor != "purple" && modelGwycf.topcolor != "red")
                    {
                        modelGwycf.topcolor = "red";
                    }
                    else if (tmpGwjb == "orange" && modelGwycf.topcolor != "purple" && modelGwycf.topcolor != "red" && modelGwycf.topcolor != "orange")
                    {
                        modelGwycf.topcolor = "orange";
                    }
                    else if (tmpGwjb == "yellow" && string.IsNullOrEmpty(modelGwycf.topcolor))
                    {
                        modelGwycf.topcolor = "yellow";
                    }
                }
                else
                {
                    byte gwgljb;
                    string gwgljbmc;
                    // gwjbByColor supplies gwjb, gljb and gljbmc for the new record from the
                    // highest colour found above.
                    string minGaoweiJiBie = gwjbByColor(tmpGwjb, out gwgljb, out gwgljbmc);

                    // 无高危
                    modelGwycf.yhid = yhid;
                    modelGwycf.gwycfid = JImportData.GetTableid(dwid);
                    modelGwycf.ycfid = modelJbzl.ycfid;
                    modelGwycf.bh = modelJbzl.ycfbh;
                    modelGwycf.gwjdrq = DateTime.Now;
                    modelGwycf.gwjdys = "产科医生";
                    modelGwycf.gwjdysid = "产科医生";
                    modelGwycf.gwjdyy = hjg.mc;
                    modelGwycf.gwjdyyid = hjg.dwid;
                    modelGwycf.gwjdyz = "0";
                    modelGwycf.gwjdyz2 = 0;
                    modelGwycf.pfzf = 0;
                    modelGwycf.gwjb = minGaoweiJiBie;
                    modelGwycf.rgszjb = false;
                    modelGwycf.rgjb = 0;
                    modelGwycf.gljb = gwgljb;
                    modelGwycf.gljbmc = gwgljbmc;
                    modelGwycf.topcolor = tmpGwjb;

                    // 归属地单位
                    bool gslbool = false;
                    // Management unit, first choice: the recording hospital itself, when its
                    // dm_xtgl_dwdm row has gwgljg set.
                    dm_xtgl_dwdm dmGs = bDmxtgldwdm.GetModel(yhid, modelGwycf.gwjdyyid);
                    if (dmGs != null)
                    {
                        // 归属地医院开放高危
                        if (dmGs.gwgljg == true)
                        {
                            gslbool = true;
                            modelGwycf.gldwid = dmGs.dwid;
                            modelGwycf.gldwmc = dmGs.mc;
                        }
                    }
                    if (gslbool == false)
                    {
                        // 依据级别 判断是否提交县
                        string jbtmp;
                        // Second choice: a district mapping in dm_xtgl_xzdq_pqyy for the
                        // home-address region. pqyylb is chosen by colour: yellow "4", orange "5",
                        // red "6", and any other colour, including purple, "4". For example, red
                        // looks up pqyylb = '6'. The first matching row's dwid is used only if
                        // that unit exists.
                        if (modelGwycf.topcolor == "yellow") jbtmp = "4";
                        else if (modelGwycf.topcolor == "orange") jbtmp = "5";
                        else if (modelGwycf.topcolor == "red") jbtmp = "6";
                        else jbtmp = "4";

                        List<dm_xtgl_xzdq_pqyy> xzdqpqyy = bDmxtglxzdqpqyy.GetModelFilter(modelJbzl.yhid, " and pqyylb='" + jbtmp + "' and xzdqid='" + EscapeSqlLiteral(modelJbzl.jtzz_dqid) + "' and zt=0");
                        if (xzdqpqyy.Count > 0)
                        {
                            dmGs = bDmxtgldwdm.GetModel(modelJbzl.yhid, xzdqpqyy[0].dwid);
                            if (dmGs != null)
                            {
                                // 指定辅导医院
                                modelGwycf.gldwid = dmGs.dwid;
                                modelGwycf.gldwmc = dmGs.mc;
                            }
                        }
                    }
                    // Final fallback: the archive's recording hospital becomes the managing unit,
                    // so gldwid is never left empty on a new record.
                    if (String.IsNullOrEmpty(modelGwycf.gldwid))
                    {
                        // 默认为建档医院
                        modelGwycf.gldwid = modelJbzl.jdyyid;
                        modelGwycf.gldwmc = modelJbzl.jdyy;
                    }
                    modelGwycf.gwza = true;
                    modelGwycf.gwqz = 1;
                    modelGwycf.yzdw = "天";
                    modelGwycf.gwja = false;
                    modelGwycf.gwzg = false;
                    modelGwycf.dwid = hjg.dwid;
                    modelGwycf.zt = 0;
                    modelGwycf.last_modified = DateTime.Now;
                    AddGaoWei = true;
                }

                // A newly created record also gets one sj_ycf_gwycf_gltz row. On it, tjbb and sfdj
                // are true and every gl_* level flag is false. An existing record gets only an
                // UpdateSql.
                if (AddGaoWei)
                {
                    // 添加高危
                    List.Add(bSjycfgwycf.AddSql(modelGwycf));
                    List.Add(bRzsjycfgwycf.WrieteRzSql(modelGwycf, Czy, "add", "产科出院登记"));

                    // 添加高危追踪
                    sj_ycf_gwycf_gltz modelGwzz = new sj_ycf_gwycf_gltz();
                    modelGwzz.yhid = yhid;
                    modelGwzz.tzid = JImportData.GetTableid(dwid);
                    modelGwzz.gwycfid = modelGwycf.gwycfid;
                    modelGwzz.ycfid = modelGwycf.ycfid;
                    modelGwzz.tjbb = true;
                    modelGwzz.sfdj = true;
                    modelGwzz.gl_shi = false;
                    modelGwzz.gl_xian = false;
                    modelGwzz.gl_xiang = false;
                    modelGwzz.gl_cun = false;
                    modelGwzz.gl_zz = false;
                    modelGwzz.dwid = hjg.dwid;
                    modelGwzz.zt = 0;
                    modelGwzz.last_modified = DateTime.Now;
                    List.Add(bSjycfgwycfgltz.AddSql(modelGwzz));

                }
                else
                {
                    // 修改高危
                    List.Add(bSjycfgwycf.UpdateSql(modelGwycf));
                }

                // 高危因素
                foreach (dm_xtgl_ycf_gwys modeltmp in thynGaoWei)
                {
                    // A factor detail is inserted only when no row with the same gwycfid and ysid
                    // exists. Re-sending the same discharge therefore adds only factors not yet
                    // recorded.
                    List<sj_ycf_gwycf_gwys> datMxlist = bSjycfgwycfgwys.GetModelFilter(yhid, " and gwycfid='" + EscapeSqlLiteral(modelGwycf.gwycfid) + "' and ysid='" + EscapeSqlLiteral(modeltmp.dm) + "'");
                    if (datMxlist.Count == 0)
                    {
                        sj_ycf_gwycf_gwys modelMx = new sj_ycf_gwycf_gwys();
                        modelMx.yhid = yhid;
                        modelMx.gwycfysid = JImportData.GetTableid(dwid);
                        modelMx.gwycfid = modelGwycf.gwycfid;
                        modelMx.gwlb = modeltmp.ys;
                        modelMx.gwys = modeltmp.mc;
                        modelMx.ysid = modeltmp.dm;
                        modelMx.ysdm = modeltmp.jb;
                        modelMx.fxrq = modeltmp.last_modified;
                        // When a factor was found after the delivery time, it is dated in days
                        // since delivery (GetYzNlYl "day" mode, labelled "产后…天"). Otherwise it is
                        // dated in weeks from mcyj ("tz" mode, labelled "孕…周").
                        if (modelMx.fxrq > modelJbzl.ckdj_fmrq)
                        {
                            string text;
                            int n;
                            string unit;
                            JString.GetYzNlYl("day", modelJbzl.ckdj_fmrq, modelMx.fxrq, out text, out n, out unit);
                            modelMx.fxyz = text;
                            modelMx.fxyz2 = n;
                            modelMx.fxyzdw = "天";
                            modelMx.fxsj = "产后" + text + "天";
                        }
                        else
                        {
                            string text;
                            int n;
                            string unit;
                            JString.GetYzNlYl("tz", modelJbzl.mcyj, modelMx.fxrq, out text, out n, out unit);
                            modelMx.fxyz = text;
                            modelMx.fxyz2 = n;
                            modelMx.fxyzdw = "周";
                            modelMx.fxsj = "孕" + text + "周";
                        }
                        modelMx.pf = Convert.ToDecimal(modeltmp.pf);
                        modelMx.zdyyid = hjg.dwid;
                        modelMx.zdyymc = hjg.mc;
                        modelMx.zdys = "产科医生";
                        modelMx.zdysid = "产科医生";
                        modelMx.gwzg = "存在";
                        modelMx.zg = false;
                        modelMx.kyyx = false;

                        modelMx.qzyx = true;
                        modelMx.qzyx_sj = modeltmp.last_modified;
                        modelMx.qzys_qzys = "产科医生";
                        modelMx.qzys_qzyy = "产科医生";
                        modelMx.qzys_qzjg = "阳性";
                        modelMx.dwid = hjg.dwid;
                        modelMx.zt = 0;
                        modelMx.last_modified = DateTime.Now;
                        List.Add(bSjycfgwycfgwys.AddSql(modelMx));
                    }
                }
            }
            #endregion

            #region 转诊记录
            bool AddBaoCunZzjl = false;
            sj_fybj_zzjl modelZZJiLu = new sj_fybj_zzjl();
            // Reuses a referral (mkid '204', zz_cy=0) for this patient, grid and unit whose js_rq
            // falls in the 15 days before delivery. The window includes its start and excludes the
            // delivery time itself.
            List<sj_fybj_zzjl> datZJiLu = bSjfybjzzjl.GetModelFilter(yhid,
                " and patientid='" + EscapeSqlLiteral(Obj["patientId"].ToString()) + "' and grid='" + EscapeSqlLiteral(modelChuJian.grid) + "' and zz_cy=0 and mkid='204' and dwid='" + EscapeSqlLiteral(dwid) + "' and js_rq>='" + Convert.ToDateTime(Obj["fmsj"]).AddDays(-15).ToString() + "' and js_rq<'" + Convert.ToDateTime(Obj["fmsj"]).ToString() + "' order by js_rq desc");
            if (datZJiLu.Count > 0)
            {
                modelZZJiLu = datZJiLu[0];
                ListRz.Add(bRzsjfybjzzjl.WrieteRzSql(modelZZJiLu, Czy, "edit", "产科出院信息新增"));
            }
            else
            {
                modelZZJiLu.yhid = Czy.yhid;
                modelZZJiLu.sjid = JImportData.GetTableid(Czy.dwid);
                modelZZJiLu.mkid = "204";
                modelZZJiLu.patientid = Obj["patientId"].ToString();
                modelZZJiLu.grid = modelJbzl.grid;
                modelZZJiLu.daid = modelJbzl.ycfid;
                modelZZJiLu.dwid = hjg.dwid;
                modelZZJiLu.zt = 0;
                modelZZJiLu.js = false;
                modelZZJiLu.zz = false;

                // The inpatient number falls back to keyValue when beHosNumber is empty.
                modelZZJiLu.zyh = string.IsNullOrEmpty(Obj["beHosNumber"].ToString()) ? Obj["keyValue"].ToString() : Obj["beHosNumber"].ToString();
                // The visit card number uses the archive's generated kh when Obj["no"] is "-".
                modelZZJiLu.jzkh = Obj["no"].ToString() == "-" ? modelJbzl.kh : Obj["no"].ToString();
                modelZZJiLu.lxdh = modelJbzl.lxdh;
                modelZZJiLu.hyqk = modelJbzl.hyzk;
                modelZZJiLu.lxr_xm = string.IsNullOrEmpty(modelJbqk.lxr) ? "无" : modelJbqk.lxr;
                modelZZJiLu.lxr_gx = modelJbqk.lxr_gx;
                modelZZJiLu.lxr_lxdh = "无";

                modelZZJiLu.sq_ksid = "-";
                modelZZJiLu.sq_ksmc = "-";
                modelZZJiLu.sq_ysid = "-";
                modelZZJiLu.sq_ys = "-";

                modelZZJiLu.js = true;
                modelZZJiLu.js_ksid = "-";
                modelZZJiLu.js_ksmc = "产科住院";
                modelZZJiLu.js_jsysid = "-";
                modelZZJiLu.js_jsys = "-";
                modelZZJiLu.js_rq = Convert.ToDateTime(Obj["beHosDate"].ToString());

                modelZZJiLu.sq_rq = Convert.ToDateTime(Obj["beHosDate"].ToString());
                modelZZJiLu.sq_yszd = string.IsNullOrEmpty(Obj["beHosDiagnosis"].ToString()) ? "无" : Obj["beHosDiagnosis"].ToString();
                modelZZJiLu.sq_wjqk = Obj["criticalInfo"].ToString();

                modelZZJiLu.sq_brly = Obj["patientSource"].ToString();
                modelZZJiLu.zffs = "自费";
                modelZZJiLu.yjje = 0;

                modelZZJiLu.js_bcid = "-";
                modelZZJiLu.js_bfh = string.IsNullOrEmpty(Obj["beHosNumber"].ToString()) ? "-" : Obj["bedNumber"].ToString();
                modelZZJiLu.js_bch = string.IsNullOrEmpty(Obj["bedNumber"].ToString()) ? "-" : Obj["bedNumber"].ToString();

                AddBaoCunZzjl = true;
            }
            // Setting zz_cy to true takes this referral out of the zz_cy=0 filter above, so a
            // later call will not match it again. It is not queued yet, because a new referral
            // needs modelRyddj.ckid for its dybid.
            modelZZJiLu.zz_cy = true;
            modelZZJiLu.last_modified = DateTime.Now;
            #endregion

            #region 入院登记
            bool AddBaoCunrydj = false;
            sj_ycf_ck_rydj modelRyddj = new sj_ycf_ck_rydj();
            // The admission row matches on grid, patientId, cy=0 and ryrq equal to the raw
            // beHosDate string. cy is set true below, so a discharged admission is not matched by
            // later calls.
            List<sj_ycf_ck_rydj> datRyddj = bSjycfckrydj.GetModelFilter(yhid, " and grid='" + EscapeSqlLiteral(modelJbzl.grid) + "' and patientid='" + EscapeSqlLiteral(Obj["patientId"].ToString()) + "' and cy=0 and ryrq='" + EscapeSqlLiteral(Obj["beHosDate"].ToString()) + "'");
            if (datRyddj.Count > 0)
            {
                modelRyddj = datRyddj[0];
                ListRz.Add(bRzsjycfckrydj.WrieteRzSql(modelRyddj, Czy, "edit", "产科出院登记"));
            }
            else
            {
                modelRyddj.yhid = modelJbzl.yhid;
                modelRyddj.ckid = JImportData.GetTableid(dwid);
                modelRyddj.grid = modelZZJiLu.grid;
                modelRyddj.jzkh = modelZZJiLu.jzkh;
                modelRyddj.patientid = modelZZJiLu.patientid;

                modelRyddj.daid = modelJbzl.ycfid;
                // The admission points back to the referral through dyb/dybid. A new referral gets
                // the reverse link once ckid exists.
                modelRyddj.dyb = "sj_fybj_zzjl";
                modelRyddj.dybid = modelZZJiLu.sjid;
                modelRyddj.brly = modelZZJiLu.sq_brly;
                modelRyddj.ryrq = Convert.ToDateTime(Obj["beHosDate"].ToString());
                modelRyddj.ryfs = Obj["beHosWay"].ToString();
                modelRyddj.ry_zd = modelZZJiLu.sq_yszd;
                modelRyddj.ryksmc = "产科住院";
                modelRyddj.ryksid = "产科住院";
                modelRyddj.ry_zyh = modelZZJiLu.zyh;
                modelRyddj.ry_bcid = "-";
                modelRyddj.ry_bfh = modelZZJiLu.js_bfh;
                modelRyddj.ry_bch = modelZZJiLu.js_bch;
                modelRyddj.zl_fxpg = false;
                modelRyddj.dd_fxpg = false;
                modelRyddj.yc_fxpg = false;
                modelRyddj.ry_yc_gw = false;
                modelRyddj.dg_fxpg = false;
                modelRyddj.tt_fxpg = false;
                modelRyddj.vte_fxpg = false;
                modelRyddj.hlpg = false;
                modelRyddj.cwys = string.IsNullOrEmpty(Obj["bedDoctor"].ToString()) ? "无" : Obj["bedDoctor"].ToString();
                modelRyddj.cwysid = string.IsNullOrEmpty(Obj["bedDoctor"].ToString()) ? "无" : Obj["bedDoctor"].ToString();
                modelRyddj.zrhs = Obj["ResponsibleNurse"].ToString();
                modelRyddj.zrhsid = Obj["ResponsibleNurse"].ToString();
                modelRyddj.mcyj = modelJbzl.mcyj;
                modelRyddj.sbsc = false;
                modelRyddj.sbsc_hiv_yxqz = false;
                modelRyddj.sbsc_tp_yxqz = false;
                modelRyddj.sbsc_yg_yxqz = false;

                modelRyddj.process = "出院";
                modelRyddj.dwid = hjg.dwid;
                modelRyddj.zt = 0;

                AddBaoCunrydj = true;
            }

            modelRyddj.fmdj = true;
            modelRyddj.fmrq = modelJbzl.ckdj_fmrq;
            modelRyddj.cy = true;
            // leaveHosInfo holds a JSON string and is parsed separately. A missing discharge time
            // becomes DateTime.Now, and a missing diagnosis or notice becomes "无".
            JObject outFms = JObject.Parse(Obj["leaveHosInfo"].ToString());
            modelRyddj.cy_rq = outFms["leaveHospitalTime"] == null ? DateTime.Now : Convert.ToDateTime(outFms["leaveHospitalTime"].ToString());
            modelRyddj.zlxg = "治疗效果良好";
            modelRyddj.cy_zd = outFms["dischargeDiagnosis"] == null ? "无" : outFms["dischargeDiagnosis"].ToString();
            modelRyddj.cy_yz = outFms["noticeInfo"] == null ? "无" : outFms["noticeInfo"].ToString();
            modelRyddj.cy_djksmc = "产科住院";
            modelRyddj.cy_djksid = "产科住院";
            modelRyddj.cy_djys = "产科医生";
            modelRyddj.cy_djysid = "产科医生";
            modelRyddj.last_modified = DateTime.Now;

            // The referral is queued only now, after the admission has its ckid. It comes first,
            // ahead of the admission's own statement.
            if (AddBaoCunZzjl)
            {
                modelZZJiLu.dyb = "sj_ycf_ck_rydj";
                modelZZJiLu.dybid = modelRyddj.ckid;
                List.Add(bSjfybjzzjl.AddSql(modelZZJiLu));
                ListRz.Add(bRzsjfybjzzjl.WrieteRzSql(modelZZJiLu, Czy, "add", "产科出院登记"));
            }
            else
            {
                List.Add(bSjfybjzzjl.UpdateSql(modelZZJiLu));
            }

            if (AddBaoCunrydj)
            {
                List.Add(bSjycfckrydj.AddSql(modelRyddj));
                ListRz.Add(bRzsjycfckrydj.WrieteRzSql(modelRyddj, Czy, "add", "产科出院登记"));
            }
            else
            {
                List.Add(bSjycfckrydj.UpdateSql(modelRyddj));
            }
            #endregion

            #region 产程记录
            // Each labour-stage item is inserted unless a zt=0 row with the same ckid, grid,
            // procName and beginDate already exists. Optional numeric and date fields keep the
            // model's defaults when absent or empty.
            JArray procList = JArray.Parse(Obj["procList"].ToString());
            foreach (JObject outItem in procList)
            {
                List<sj_ycf_ck_ccjl> datCcjllist = bSjycfckccjl.GetModelFilter(yhid, " and ckid='" + EscapeSqlLiteral(modelRyddj.ckid) + "' and grid='" + EscapeSqlLiteral(modelJbzl.grid) + "' and ccmc='" + EscapeSqlLiteral(outItem["procName"].ToString()) + "' and kssj='" + EscapeSqlLiteral(outItem["beginDate"].ToString()) + "' and zt=0");
                if (datCcjllist.Count == 0)
                {
                    sj_ycf_ck_ccjl modelCcjl = new sj_ycf_ck_ccjl();
                    modelCcjl.yhid = yhid;
                    modelCcjl.ccid = JImportData.GetTableid(dwid);
                    modelCcjl.ckid = modelRyddj.ckid;
                    modelCcjl.grid = modelJbzl.grid;
                    modelCcjl.ccmc = outItem["procName"].ToString();
                    modelCcjl.kssj = Convert.ToDateTime(outItem["beginDate"].ToString());
                    modelCcjl.ksbz = outItem["proState"].ToString();

                    modelCcjl.xy1 = outItem["systolicPressure"] != null && !string.IsNullOrEmpty(outItem["systolicPressure"].ToString()) ? Convert.ToDecimal(outItem["systolicPressure"]) : modelCcjl.xy1;
                    modelCcjl.xy2 = outItem["diastolicPressure"] != null && !string.IsNullOrEmpty(outItem["diastolicPressure"].ToString()) ? Convert.ToDecimal(outItem["diastolicPressure"]) : modelCcjl.xy2;
                    modelCcjl.mb = outItem["pulse"] != null && !string.IsNullOrEmpty(outItem["pulse"].ToString()) ? Convert.ToInt32(outItem["pulse"]) : modelCcjl.mb;
                    modelCcjl.ccs = false;
                    modelCcjl.cxl = outItem["bleedingVolume"] != null && !string.IsNullOrEmpty(outItem["bleedingVolume"].ToString()) ? Convert.ToDecimal(outItem["bleedingVolume"]) : modelCcjl.cxl;
                    modelCcjl.jlsj = outItem["createDate"] != null && !string.IsNullOrEmpty(outItem["createDate"].ToString()) ? Convert.ToDateTime(outItem["createDate"]) : modelCcjl.jlsj;
                    // createDoc must be present; when it is empty, both the recorder name and the
                    // recorder id become "-".
                    modelCcjl.jlr = string.IsNullOrEmpty(outItem["createDoc"].ToString()) ? "-" : Convert.ToString(outItem["createDoc"]);
                    modelCcjl.jlrid = string.IsNullOrEmpty(outItem["createDoc"].ToString()) ? "-" : Convert.ToString(outItem["createDoc"]);
                    modelCcjl.dwid = dwid;
                    modelCcjl.zt = 0;
                    modelCcjl.last_modified = DateTime.Now;

                    List.Add(bSjycfckccjl.AddSql(modelCcjl));
                }
            }
            #endregion

            #region 分娩记录

            // 分娩记录
            sj_ycf_ck_fmdj modelCkfmdj = bSjycfckfmdj.GetModel(yhid, modelRyddj.ckid);
            if (modelCkfmdj == null)
            {
                JObject fmjl = JObject.Parse(Obj["deliver"].ToString());
                modelCkfmdj = new sj_ycf_ck_fmdj();
                modelCkfmdj.yhid = Czy.yhid;
                modelCkfmdj.ckid = modelRyddj.ckid;
                modelCkfmdj.grid = modelRyddj.grid; ;
                modelCkfmdj.dwid = hjg.dwid;
                modelCkfmdj.jsyy = hjg.mc;
                modelCkfmdj.jsyyid = hjg.dwid;
                modelCkfmdj.zt = 0;

                // 分娩日期
                modelCkfmdj.fmsj = modelJbzl.ckdj_fmrq;
                modelCkfmdj.fmyz = Obj["fmyz"].ToString();
                // fmyz2 is the week part before '+', for example "38+3" gives 38.
                modelCkfmdj.fmyz2 = Convert.ToByte(modelCkfmdj.fmyz.Split('+')[0]);
                // An empty chilrenNumber means one. Values 1 to 4 map to the four ts labels; any
                // other value leaves ts as the model's default.
                modelCkfmdj.ts2 = string.IsNullOrEmpty(fmjl["chilrenNumber"].ToString()) ? Convert.ToByte(1) : Convert.ToByte(fmjl["chilrenNumber"]);
                switch (modelCkfmdj.ts2)
                {
                    case 1:
                        modelCkfmdj.ts = "单胎";
                        break;

                    case 2:
                        modelCkfmdj.ts = "双胎";
                        break;

                    case 3:
                        modelCkfmdj.ts = "三胎";
                        break;

                    case 4:
                        modelCkfmdj.ts = "三胎以上";
                        break;
                }
                modelCkfmdj.tfw = Convert.ToString(fmjl["tireOrientation"]);
                modelCkfmdj.fmfs = Convert.ToString(fmjl["deliveryWay"]);
                modelCkfmdj.sszz = Convert.ToString(fmjl["surgicalIndication"]);
                modelCkfmdj.ysqk_q = Convert.ToString(fmjl["preAmnioticFluid"]);
                modelCkfmdj.ysqk_q_liang = fmjl["preAmnioticFluidVolume"] != null && !string.IsNullOrEmpty(fmjl["preAmnioticFluidVolume"].ToString()) ? Convert.ToDecimal(fmjl["preAmnioticFluidVolume"]) : modelCkfmdj.ysqk_q_liang;
                modelCkfmdj.hyqk = Convert.ToString(fmjl["perinealCondition"]);
                modelCkfmdj.hylscd = Convert.ToString(fmjl["perinealLaceration"]);

                modelCkfmdj.hyqkfh = fmjl["perinealSuture"] == null ? modelCkfmdj.hyqkfh : Convert.ToString(fmjl["perinealSuture"]);
                modelCkfmdj.hyxz = fmjl["perinealHematoma "] == null ? modelCkfmdj.hyxz : Convert.ToString(fmjl["perinealHematoma "]);
                modelCkfmdj.hysz = fmjl["perinealEdema "] == null ? modelCkfmdj.hysz : Convert.ToString(fmjl["perinealEdema "]);
                modelCkfmdj.gjls = fmjl["cervicalLaceration"] == null ? modelCkfmdj.gjls : Convert.ToString(fmjl["cervicalLaceration"]);

                //接生地：一级地址
                dm_xtgl_dwdm hospi = bDmxtgldwdm.GetModel(Czy.yhid, Czy.dwid);
                dm_xtgl_xzdq xzdq = bDmxtglxzdq.GetModel(Czy.yhid, hospi.xzdqid);
                if (xzdq == null)
                {
                    xzdq = bDmxtglxzdq.GetModel(Czy.yhid, hospi.dqid);
                }
                if (xzdq != null)
                {
                    modelCkfmdj.csd_dqid = xzdq.dqid;
                    modelCkfmdj.csd_arrdqid = xzdq.arrdqid;
                    modelCkfmdj.csd_dqfhmc = xzdq.dqfhmc;
                }

                modelCkfmdj.jsysid = "产科医生";
                modelCkfmdj.jsys = "产科医生";
                modelCkfmdj.zdysid = modelCkfmdj.jsys = "产科医生";
                modelCkfmdj.zdys = modelCkfmdj.jsys = "产科医生";
                modelCkfmdj.last_modified = DateTime.Now;


                if (string.IsNullOrEmpty(modelCkfmdj.csddfl))
                {
                    // Delivery-place class follows the unit's xzjb: 5 maps to the township label,
                    // 4 to the county label, and anything else to the provincial/city label.
                    modelCkfmdj.csddfl = hospi.xzjb == 5 ? "街道(乡镇)卫生院" : hospi.xzjb == 4 ? "区县级医院" : "省(地、市)级医院";
                }
                modelCkfmdj.zg = "平安";

                // 危机情况

                /* 危机字段通过分娩记录传输
                 *   wjqk
                 *   wjqk_zz
                 *   wjqk_qj  
                 *   zz
                 */
                modelCkfmdj.wjqk = Convert.ToString(fmjl["critical"]);
                modelCkfmdj.wjqk_zz = Convert.ToString(fmjl["criticalInfo"]);
                modelCkfmdj.wjqk_qj = Convert.ToString(fmjl["FYBJ/TYZD-000001"]);
                modelCkfmdj.zz = Convert.ToString(fmjl["FYBJ/TYZD-000001"]);
                
                modelCkfmdj.ysqk_h = Convert.ToString(fmjl["sufAmnioticFluid"]);
                modelCkfmdj.ysqk_h_liang = fmjl["sufAmnioticFluidVolume"] != null && !string.IsNullOrEmpty(fmjl["sufAmnioticFluidVolume"].ToString()) ? Convert.ToDecimal(fmjl["sufAmnioticFluidVolume"]) : modelCkfmdj.ysqk_h_liang;
                modelCkfmdj.tpmc = true;
                modelCkfmdj.tpmcsj = fmjl["mazaDelTime"] != null && !string.IsNullOrEmpty(fmjl["mazaDelTime"].ToString()) ? Convert.ToDateTime(fmjl["mazaDelTime"]) : modelCkfmdj.tpmcsj;
                modelCkfmdj.tpmcqk = Convert.ToString(fmjl["mazaDelState"]);
                modelCkfmdj.tpmcfs = Convert.ToString(fmjl["mazaDelWay"]);
                modelCkfmdj.tpmc_sl = Convert.ToByte(fmjl["mazaNumber"]);

                List.Add(bSjycfckfmdj.AddSql(modelCkfmdj));
                ListRz.Add(bRzsjycfckfmdj.WrieteRzSql(modelCkfmdj, Czy, "add", "产科出院登记"));
            }
            #endregion

            #region 新生儿
            // Children are keyed by childrenId as etid, and existing ones are skipped. xh counts
            // only inserted children, so tc is the order among new children in this call. If the
            // first child already exists and the second is new, the second gets tc = 1.
            JArray xsedjList = JArray.Parse(Obj["childrenList"].ToString());
            int xh = 1;
            foreach (JObject item in xsedjList)
            {
                sj_ycf_ck_xsedj modelCkxsedj = bSjycfckxsedj.GetModel(yhid, item["childrenId"].ToString());
                if (modelCkxsedj == null)
                {
                    modelCkxsedj = new sj_ycf_ck_xsedj();
                    modelCkxsedj.yhid = yhid;
                    modelCkxsedj.etid = item["childrenId"].ToString();
                    modelCkxsedj.ckid = modelRyddj.ckid;
                    modelCkxsedj.tc = xh;

                    modelCkxsedj.xm = item["childrenName"] == null ? modelCkxsedj.xm : Convert.ToString(item["childrenName"]);
                    modelCkxsedj.xb = item["sex"] == null ? modelCkxsedj.xb : Convert.ToString(item["sex"]);
                    // An empty birthTime falls back to the delivery time, and jlsj later copies
                    // whatever cssj ends up as.
                    modelCkxsedj.cssj = string.IsNullOrEmpty(item["birthTime"].ToString()) ? modelJbzl.ckdj_fmrq : Convert.ToDateTime(item["birthTime"].ToString());
                    modelCkxsedj.csyz = modelCkfmdj.fmyz;
                    modelCkxsedj.csyz2 = modelCkfmdj.fmyz2;
                    modelCkxsedj.jkzk = item["healtState"].ToString();
                    modelCkxsedj.sc = item["childLength"] != null && !string.IsNullOrEmpty(item["childLength"].ToString()) ? Convert.ToDecimal(item["childLength"]) : modelCkxsedj.sc;
                    modelCkxsedj.tz = item["childWeight"] != null && !string.IsNullOrEmpty(item["childWeight"].ToString()) ? Convert.ToDecimal(item["childWeight"]) : modelCkxsedj.tz;
                    modelCkxsedj.tw = item["headCir"] != null && !string.IsNullOrEmpty(item["headCir"].ToString()) ? Convert.ToDecimal(item["headCir"]) : modelCkxsedj.tw;

                    modelCkxsedj.ks = item["cry"].ToString();
                    modelCkxsedj.hx = item["breath"].ToString();
                    modelCkxsedj.yan = item["eyes"].ToString();
                    modelCkxsedj.yan_ycqk = item["eyesInfo"].ToString();
                    modelCkxsedj.er = item["ear"].ToString();
                    modelCkxsedj.er_ycqk = item["earInfo"].ToString();
                    modelCkxsedj.bi = item["nose"].ToString();
                    modelCkxsedj.bi_ycqk = item["noseInfo"].ToString();
                    modelCkxsedj.cun = item["lip"].ToString();
                    modelCkxsedj.cun_ycqk = item["lipInfo"].ToString();
                    modelCkxsedj.she = item["tongue"].ToString();
                    modelCkxsedj.she_ycqk = item["tongueInfo"].ToString();
                    modelCkxsedj.kq = item["oralCavity"].ToString();
                    modelCkxsedj.kq_ycqk = item["oralCavityInfo"].ToString();
                    modelCkxsedj.jin = item["neck"].ToString();
                    modelCkxsedj.jin_ycqk = item["neckInfo"].ToString();
                    modelCkxsedj.sz = item["limb"].ToString();
                    modelCkxsedj.sz_ycqk = item["limbInfo"].ToString();
                    modelCkxsedj.gm = item["anus"].ToString();
                    modelCkxsedj.gm_ycqk = item["anusInfo"].ToString();
                    modelCkxsedj.szq = item["genitals"].ToString();
                    modelCkxsedj.szq_ycqk = item["genitalsInfo"].ToString();
                    modelCkxsedj.qdrj = item["aroundNeck"].ToString();
                    modelCkxsedj.qdrj_zs = item["aroundNumber"] != null && !string.IsNullOrEmpty(item["aroundNumber"].ToString()) ? Convert.ToDecimal(item["aroundNumber"]) : modelCkxsedj.qdrj_zs;
                    modelCkxsedj.qdqk = item["umbilicalCord"].ToString();
                    modelCkxsedj.qd_cd = item["umbilicalCordLen"] != null && !string.IsNullOrEmpty(item["umbilicalCordLen"].ToString()) ? Convert.ToDecimal(item["umbilicalCordLen"]) : modelCkxsedj.qd_cd;
                    modelCkxsedj.qd_fz = item["umbilicalCordAttach"].ToString();
                    modelCkxsedj.qd_jj = item["umbilicalCordTubercle"].ToString();
                    modelCkxsedj.qd_tc = item["umbilicalCordProlapse"].ToString();
                    modelCkxsedj.tf = item["meconium"].ToString();
                    modelCkxsedj.sggz = item["clavicleFracture"].ToString();
                    modelCkxsedj.dyyf = item["eyedrop"].ToString();
                    modelCkxsedj.yhr = string.IsNullOrEmpty(item["protector"].ToString()) ? "产科医生" : item["protector"].ToString();
                    modelCkxsedj.yhrid = string.IsNullOrEmpty(item["protector"].ToString()) ? "产科医生" : item["protector"].ToString();

                    // Apgar
                    modelCkxsedj.aspf_1 = item["aspf_1"] != null && !string.IsNullOrEmpty(item["aspf_1"].ToString()) ? Convert.ToByte(item["aspf_1"]) : Convert.ToByte(10);
                    modelCkxsedj.aspf_5 = item["aspf_5"] != null && !string.IsNullOrEmpty(item["aspf_5"].ToString()) ? Convert.ToByte(item["aspf_5"]) : Convert.ToByte(10);
                    modelCkxsedj.aspf_10 = item["apgar_10"] != null && !string.IsNullOrEmpty(item["apgar_10"].ToString()) ? Convert.ToByte(item["apgar_10"]) : Convert.ToByte(10);
                    modelCkxsedj.aspf_zf = Convert.ToByte(modelCkxsedj.aspf_1 + modelCkxsedj.aspf_5 + modelCkxsedj.aspf_10);
                    // Only the exact value "是" marks asphyxia; anything else is false.
                    modelCkxsedj.xsezx = item["asphyxia"].ToString() == "是" ? true : false;
                    modelCkxsedj.kjm = item["bcg"].ToString();
                    // Vaccination date and dose are read only when the status is exactly "已接种".
                    if (modelCkxsedj.kjm == "已接种")
                    {
                        modelCkxsedj.kjm_jzsj = item["bcgDate"] != null && !string.IsNullOrEmpty(item["bcgDate"].ToString()) ? Convert.ToDateTime(item["bcgDate"]) : modelCkxsedj.ygmyqdb_jzsj;
                        modelCkxsedj.kjm_jzjl = item["bcgValue"] != null && !string.IsNullOrEmpty(item["bcgValue"].ToString()) ? Convert.ToDecimal(item["bcgValue"]) : modelCkxsedj.ygmyqdb_jzjl;
                    }
                    modelCkxsedj.ygmyqdb = item["hbig"].ToString();
                    if (modelCkxsedj.ygmyqdb == "已接种")
                    {
                        modelCkxsedj.ygmyqdb_jzsj = item["hbigDate"] != null && !string.IsNullOrEmpty(item["hbigDate"].ToString()) ? Convert.ToDateTime(item["hbigDate"]) : modelCkxsedj.ygmyqdb_jzsj;
                        modelCkxsedj.ygmyqdb_jzjl = item["hbigValue"] != null && !string.IsNullOrEmpty(item["hbigValue"].ToString()) ? Convert.ToDecimal(item["hbigValue"]) : modelCkxsedj.ygmyqdb_jzjl;
                    }


                    modelCkxsedj.csqx = false;
                    modelCkxsedj.fsqj = false;
                    modelCkxsedj.csjj = item["birthOutcome"].ToString();
                    modelCkxsedj.zz = item["referral"].ToString();
                    // Any birth outcome other than "活产" sets xsesw to true.
                    modelCkxsedj.xsesw = item["birthOutcome"].ToString() == "活产" ? false : true; ;

                    modelCkxsedj.jlsj = modelCkxsedj.cssj;
                    modelCkxsedj.jlr = "产科医生";
                    modelCkxsedj.jlrid = "产科医生";
                    modelCkxsedj.dwid = dwid;
                    modelCkxsedj.zt = 0;
                    modelCkxsedj.last_modified = DateTime.Now;
                    xh++;
                    List.Add(bSjycfckxsedj.AddSql(modelCkxsedj));
                    ListRz.Add(bRzsjycfckxsedj.WrieteRzSql(modelCkxsedj, Czy, "add", "产科出院登记"));

                    // Every newly inserted child also gets a companion sj_ycf_ck_xsedj_jbqk row
                    // with all infection flags false.
                    var jbqk = new sj_ycf_ck_xsedj_jbqk
                    {
                        yhid = modelCkxsedj.yhid,
                        etid = modelCkxsedj.etid,
                        hiv_yx_qz = false,
                        hiv_yx_xt = false,
                        hbv_yx_qz = false,
                        hbv_yx_xt = false,
                        tp_yx_qz = false,
                        tp_yx_xt = false,
                        dwid = dwid,
                        zt = 0,
                        last_modified = DateTime.Now,
                    };
                    List.Add(bSjycfckxsedjjbqk.AddSql(jbqk));
                }
            }
            #endregion

            #region apgar评分
            // Apgar detail rows are keyed by childrenId, pfsj and unit, so scores already stored
            // are not repeated. Every component must parse as a byte.
            JArray pfArr = JArray.Parse(Obj["apgarList"].ToString());
            foreach (JObject item in pfArr)
            {
                List<sj_ycf_ck_xsedj_aspf> aspfList = bSjycfckxsedjaspf.GetModelFilter(yhid, " and etid='" + EscapeSqlLiteral(item["childrenId"].ToString()) + "' and pfsj='" + EscapeSqlLiteral(item["pfsj"].ToString()) + "' and dwid='" + EscapeSqlLiteral(dwid) + "'");
                if (aspfList.Count == 0)
                {
                    sj_ycf_ck_xsedj_aspf modelAspf = new sj_ycf_ck_xsedj_aspf();
                    modelAspf.yhid = yhid;
                    modelAspf.pfid = JImportData.GetTableid(dwid);
                    modelAspf.etid = item["childrenId"].ToString();
                    modelAspf.pfsj = Convert.ToByte(item["pfsj"].ToString());
                    modelAspf.xl = Convert.ToByte(item["heartRate"].ToString());
                    modelAspf.hx = Convert.ToByte(item["breath"].ToString());
                    modelAspf.fy = Convert.ToByte(item["reaction"].ToString());
                    modelAspf.zl = Convert.ToByte(item["muscleTension"].ToString());
                    modelAspf.pf = Convert.ToByte(item["skin"].ToString());
                    // The total is the sum of the five components, for example 2+2+1+2+2 = 9.
                    modelAspf.zf = Convert.ToByte(modelAspf.xl + modelAspf.hx + modelAspf.fy + modelAspf.zl + modelAspf.pf);
                    modelAspf.pfr = "产科医生";
                    modelAspf.pfrid = "产科医生";

                    modelAspf.zt = 0;
                    modelAspf.dwid = Czy.dwid;
                    modelAspf.last_modified = DateTime.Now;
                    List.Add(bSjycfckxsedjaspf.AddSql(modelAspf));
                }
            }

            #endregion

            // The caller receives the archive model with ycfid, grid and the refreshed delivery
            // fields, whether it was reused or newly created.
            return modelJbzl;

        }

        #endregion
    }
}
