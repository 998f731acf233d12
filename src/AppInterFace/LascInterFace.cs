/*
 * Takes a batch of screening results posted by an instrument interface and stores each one against
 * an existing cervical screening registration on a background task. Each JSON item is routed by
 * its ReportType to a TCT, HPV or tissue-pathology handler, and the handler first checks that the
 * registration belongs to the caller's unit. The save methods share one pattern: load or create
 * the result record, fill it from the item, validate it, commit the data SQL in one transaction,
 * then mark the write-back row, update the report record and queue audit SQL on a second task.
 * Write-back can also download a report PDF and link it to the saved record.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Web;
using JDBGeneral;
using JGeneral;
using dbll;
using db;
using eroStandComm;

namespace AppInterFace
{
    /// <summary>
    ///     宫颈癌自动化仪器接口
    /// </summary>
    public class LascInterFace
    {
        #region 技诊仪器程序数据数据库写入
        /// <summary>
        ///     仪器数据自动数据库写入
        /// </summary>
        /// <param name="res"></param>
        public static void BZ_IO_AutoWrite(HttpRequest res)
        {
            // The operator is built from the request, and its yhid and dwid drive every lookup and
            // the ownership check below; czyid and xm are the fixed label used in audit and
            // exception logs.
            var Czy = new loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            //提交数据结果
            var ArrResult = JArray.Parse(res["resultData"]);
            // The work is queued on a started Task, so the HTTP call returns before anything is
            // saved and the caller never learns the outcome; failures only reach the exception
            // log.
            var task = new System.Threading.Tasks.Task(() => {
                try
                {
                    if (ArrResult.Count > 0)
                    {
                        // The raw resultData text is logged to a log named by today's date before
                        // any item is processed, so the input can be replayed or inspected even if
                        // saving fails.
                        LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", res["resultData"]);
                        foreach (JObject _items in ArrResult)
                        {
                            // Each item must carry sjid, Id, ReportType and AdiconBarcode, because
                            // calling ToString on a missing key throws. That exception is caught
                            // once for the whole batch, so any remaining items in the array are
                            // not processed.
                            var sjid = _items["sjid"].ToString();
                            var id = _items["Id"].ToString();
                            var reportType = _items["ReportType"].ToString();
                            var adiconBarcode = _items["AdiconBarcode"].ToString();

                            // The match is exact, and any other ReportType value is skipped
                            // without a log entry.
                            switch (reportType)
                            {
                                case "TCT":
                                    TCTWriteSave(Czy, _items);
                                    break;
                                case "HPV":
                                    HPVWriteSave(Czy, _items);
                                    break;
                                case "组织病理":
                                    ZzblWriteSave(Czy, _items);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    // There is one catch for the whole loop, so a failure in one item stops the
                    // items after it. Errors that the save methods catch themselves never reach
                    // this point.
                    dbll.bRzexcption.WriteExcption("BZ_IO_LisAutoWrite", err, Czy);
                }
            });
            task.Start();
        }

        /// <summary>
        /// 检测仪数据保存
        /// </summary>
        /// <param name="czy"></param>
        /// <param name="hpv"></param>
        private static void HPVWriteSave(loginCzy Czy, JObject hpv)
        {
            // Id is the registration key. When no registration matches, the item is dropped, and
            // the ownership test then admits either the screening unit or the registering unit.
            var Sjlascscdj = bSjlascscdj.GetModel(Czy.yhid, hpv["Id"].ToString());
            if (Sjlascscdj != null)
            {
                //如果是本单位采样数据 则自动写入宫颈癌HPV事件
                if (Sjlascscdj.lasc_scdwid == Czy.dwid || Sjlascscdj.dwid == Czy.dwid) //是否采集单位或者检查单位
                    IoHpvSave(Czy, Sjlascscdj, hpv);
            }
        }

        /// <summary>
        /// 检测仪数据保存
        /// </summary>
        /// <param name="czy"></param>
        /// <param name="tct"></param>
        private static void TCTWriteSave(loginCzy Czy, JObject tct)
        {
            // This is the same lookup-and-ownership pattern as the HPV path, and it leads to the
            // cervical cytology save.
            var Sjlascscdj = bSjlascscdj.GetModel(Czy.yhid,tct["Id"].ToString());
            if (Sjlascscdj != null)
            {
                //如果是本单位采样数据 则自动写入宫颈癌宫颈细胞事件
                if (Sjlascscdj.lasc_scdwid == Czy.dwid || Sjlascscdj.dwid==Czy.dwid) //是否采集单位或者检查单位
                    ioGjxbSave(Czy, Sjlascscdj, tct);
            }
        }

        /// <summary>
        /// 病理仪器数据保存
        /// </summary>
        /// <param name="czy"></param>
        /// <param name="zzbl"></param>
        private static void ZzblWriteSave(loginCzy Czy, JObject zzbl)
        {
            // This is the same pattern again; a matching, owned registration goes to the pathology
            // save, which writes both the pathology and the final-diagnosis records.
            var Sjlascscdj = bSjlascscdj.GetModel(Czy.yhid, zzbl["Id"].ToString());
            if (Sjlascscdj != null)
            {
                //如果是本单位采样数据 则自动写入宫颈癌组织病理事件
                if (Sjlascscdj.lasc_scdwid == Czy.dwid || Sjlascscdj.dwid == Czy.dwid) //是否采集单位或者检查单位
                    ioBlzdSave(Czy, Sjlascscdj, zzbl);
            }
        }

        #region 私有方法

        /// <summary>
        ///     I/O接口宫颈HPV仪器数据保存
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="scdj"></param>
        /// <param name="objHpv"></param>
        private static void IoHpvSave(loginCzy Czy, sj_lasc_scdj scdj, JObject objHpv)
        {
            // The data SQL collected in ret runs in a single transaction. The audit SQL in ListRz
            // runs later in a separate task, and only after the data has been committed.
            var showmsg = string.Empty;
            var IsNew = false;
            ArrayList ret = new ArrayList();
            ArrayList ListRz = new ArrayList();
            try
            {
                // There is at most one HPV record per registration (yhid, djid). For an existing
                // record, the audit row is built from its state before this item overwrites it.
                var hpv_model = bSjlascgjahpv.GetModel(scdj.yhid, scdj.djid);
                if (hpv_model == null)
                {
                    hpv_model = new sj_lasc_gja_hpv();
                    hpv_model.yhid = scdj.yhid;
                    hpv_model.djid = scdj.djid;
                    hpv_model.dwid = Czy.dwid;
                    hpv_model.zt = 0;
                    // The checking unit falls back from the screening unit to the registering
                    // unit. The same value is later compared with the caller's dwid, so a new
                    // record passes that check only when the resolved unit is the caller's.
                    hpv_model.jcdwid = string.IsNullOrEmpty(scdj.lasc_scdwid) ? scdj.dwid : scdj.lasc_scdwid; //检查单位
                    hpv_model.jcdwmc = string.IsNullOrEmpty(scdj.lasc_scdwmc) ? scdj.djjgmc : scdj.lasc_scdwmc;
                    IsNew = true;
                }
                else
                {
                    //宫颈癌HPV事件入库日志记录
                    ListRz.Add(bRzsjlascgjahpv.WrieteRzSql(hpv_model, Czy, "edit", "宫颈癌HPV检查数据更新"));
                }

                //宫颈癌数据添加
                hpv_model.hpv_jg = objHpv["RESULT"] == null ? "阴性" : objHpv["RESULT"].ToString();
                // The type is derived from whether EVEALUATE has a value. A missing or empty
                // EVEALUATE gives "未分型", while a value such as "16" gives "HPV亚型", and the next
                // line stores "16" as the genotype.
                hpv_model.hpv_lx = objHpv["EVEALUATE"] == null ? "未分型" : (string.IsNullOrEmpty(objHpv["EVEALUATE"].ToString()) ? "未分型" : "HPV亚型");
                // When EVEALUATE is absent, the stored genotype is kept rather than cleared.
                hpv_model.hpv_fx = objHpv["EVEALUATE"] == null ? hpv_model.hpv_fx : objHpv["EVEALUATE"].ToString();
                // The next-step field is only defaulted, so a value already set on an existing
                // record is preserved.
                if (string.IsNullOrEmpty(hpv_model.jc_next))
                {
                    hpv_model.jc_next = "宫颈细胞学";
                }
                hpv_model.bz = string.Empty;
                // A missing REPORTDATE means now. An unparseable date throws, which skips the
                // save, and the catch at the end logs the message.
                hpv_model.jcrq = objHpv["REPORTDATE"] == null ? System.DateTime.Now : Convert.ToDateTime(objHpv["REPORTDATE"].ToString());
                hpv_model.jcrid = objHpv["DIADOCTOR"] == null ? "-" : (string.IsNullOrEmpty(objHpv["DIADOCTOR"].ToString()) ? "-" : objHpv["DIADOCTOR"].ToString());
                hpv_model.jcr = objHpv["DIADOCTOR"] == null ? "-" : (string.IsNullOrEmpty(objHpv["DIADOCTOR"].ToString()) ? "-" : objHpv["DIADOCTOR"].ToString());
                hpv_model.last_modified = System.DateTime.Now;
                if (string.IsNullOrEmpty(hpv_model.jcdh))
                {
                    // The barcode is written once and never replaced by later results, which keeps
                    // it stable as a lookup key for the report record.
                    hpv_model.jcdh = objHpv["BARCODE"] == null ? hpv_model.jcdh : objHpv["BARCODE"].ToString(); // 条码号存在重复风险
                }
                // A check date later than the current time is rejected before the unit test is
                // made; only one message is kept.
                if (System.DateTime.Compare(hpv_model.jcrq, System.DateTime.Now) > 0)
                {
                    showmsg = "检查日期不能大于当前日期";
                }
                else if (hpv_model.jcdwid != Czy.dwid)
                {
                    showmsg = "非本单位数据不能提交";
                }
                if (string.IsNullOrEmpty(showmsg))
                {
                    if (IsNew)
                    {
                        ret.Add(bSjlascgjahpv.AddSql(hpv_model));
                        ListRz.Add(bRzsjlascgjahpv.WrieteRzSql(hpv_model, Czy, "add", "HPV检查数据新增"));
                    }
                    else
                    {
                        ret.Add(bSjlascgjahpv.UpdateSql(hpv_model));
                    }

                    //如果事件未完成 根据数据判断状态
                    if (!(scdj.lasc_gja_finish) && scdj.lasc_gja && IsNew)
                    {
                        //宫颈癌事件数据库操作
                        ListRz.Add(bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌HPV检查数据提交"));
                        // Removing the tag and then appending it keeps exactly one copy at the
                        // end. For example, "[HPV检查][宫颈细胞检查]" becomes "[宫颈细胞检查][HPV检查]". The
                        // registration is updated only when this is a new HPV record on an open
                        // cervical event.
                        scdj.lasc_process = scdj.lasc_process.Replace("[HPV检查]", "") + "[HPV检查]";
                        ret.Add(bSjlascscdj.UpdateSql(scdj));
                    }
                    // The HPV row and the registration update commit together. The write-back and
                    // report-record updates that follow run only if this call returns without
                    // throwing.
                    DbHelper.ExecuteSqlTran(ret);

                    //入库成功后反写接口写入状态
                    writebackupdate(Czy, "sj_lasc_gja_hpv", scdj.djid, objHpv["sjid"].ToString());

                    //报告单信息写入
                    bbjlUpdate(hpv_model.yhid, hpv_model.djid, objHpv["ReportType"].ToString(), objHpv["BARCODE"]?.ToString(), objHpv["REPIDEA"]?.ToString(), objHpv["SEEINFO"]?.ToString(), objHpv["SERVGRP"]?.ToString(), objHpv["TESTGROUP"]?.ToString(), objHpv["BZRESULT"]?.ToString());
                }
                else
                {
                    // Throwing sends control to the outer catch, so the queued audit SQL is
                    // discarded along with the data.
                    throw new Exception(showmsg);
                }

                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "HPV写入完成");
                // The audit entries include the pre-edit snapshot or the add entry and the
                // registration edit. They are written on their own task, so a failure here is
                // logged but does not affect the committed data.
                if (ListRz.Count > 0)
                {
                    //写入事件日志
                    var rzTask = new System.Threading.Tasks.Task(() => {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception err)
                        {
                            dbll.bRzexcption.WriteExcption("IoHpvSave", err, Czy);
                        }
                    });
                    rzTask.Start();
                }
            }
            catch (Exception err)
            {
                // Errors are logged to the daily file and swallowed, so the dispatcher continues
                // with the next item.
                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "HPV写入异常:" + err.Message);
            }
        }

        /// <summary>
        ///     I/O接口宫颈癌宫颈细胞学数据保存
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="scdj"></param>
        /// <param name="objTCT"></param>
        private static void ioGjxbSave(loginCzy Czy, sj_lasc_scdj scdj, JObject objTCT)
        {
            try
            {
                var ret = new System.Collections.ArrayList();
                var ListRz = new System.Collections.ArrayList();

                var IsNew = false;
                var showmsg = string.Empty;
                // The TCT record is keyed by the caller's yhid and the registration djid, one per
                // registration.
                var gjxb_model = bSjlascgjagjxb.GetModel(Czy.yhid, scdj.djid);
                if (gjxb_model == null)
                {
                    gjxb_model = new sj_lasc_gja_gjxb();
                    gjxb_model.yhid = Czy.yhid;
                    gjxb_model.djid = scdj.djid;
                    gjxb_model.dwid = Czy.dwid;
                    gjxb_model.zt = 0;
                    IsNew = true;
                }
                else
                {
                    //宫颈细胞事件入库日志记录   
                    ListRz.Add(bRzsjlascgjagjxb.WrieteRzSql(gjxb_model, Czy, "edit", "宫颈癌HPV检查数据更新"));
                }
                if (string.IsNullOrEmpty(gjxb_model.jcdh))
                {
                    // The BARCODE key must be present when the record has no barcode yet;
                    // otherwise ToString throws and the item is logged as failed.
                    gjxb_model.jcdh = objTCT["BARCODE"].ToString(); // 条码号存在重复风险
                }
                // The sampling method is chosen by a substring test on SERVGRP. For example,
                // "巴氏涂片检查" contains "巴氏" and gives "巴氏涂片", with BZRESULT stored in bsfj. Any other
                // text gives the liquid-based method, with BZRESULT stored in tbs.
                gjxb_model.qcfs = objTCT["SERVGRP"].ToString().IndexOf("巴氏") > -1 ? "巴氏涂片" : "液基/薄层细胞学检查"; 
                if (gjxb_model.qcfs == "巴氏涂片")
                {
                    gjxb_model.bsfj = objTCT["BZRESULT"].ToString();
                }
                else
                {
                    gjxb_model.tbs = objTCT["BZRESULT"].ToString();
                }
                // The yes/no field defaults to "否" only when it is empty, so an existing value
                // survives.
                gjxb_model.ydj = string.IsNullOrEmpty(gjxb_model.ydj) ? "否" : gjxb_model.ydj;
                gjxb_model.bgrq = objTCT["REPORTDATE"] == null ? System.DateTime.Now : Convert.ToDateTime(objTCT["REPORTDATE"].ToString());
                // The reporter's id and name both take DIADOCTOR, which must be present.
                gjxb_model.bgrid = objTCT["DIADOCTOR"].ToString();
                gjxb_model.bgr = objTCT["DIADOCTOR"].ToString(); 
                // The checking unit is the caller's unit, and its display name comes from the unit
                // code table when a row is found; otherwise the previous name stays.
                gjxb_model.jcdwid = Czy.dwid;
                var dwModel = bDmxtgldwdm.GetModel(Czy.yhid, gjxb_model.jcdwid);
                if (dwModel != null)
                {
                    gjxb_model.jcdwmc = dwModel.mc;
                }
                gjxb_model.last_modified = System.DateTime.Now;
                // A report date later than now fails validation and throws below, so nothing is
                // committed for this item.
                if (System.DateTime.Compare(gjxb_model.bgrq, System.DateTime.Now) > 0)
                {
                    showmsg = "报告日期不能大于当前日期";
                }
                else if (gjxb_model.jcdwid != Czy.dwid)
                {
                    showmsg = "非本单位数据不能提交";
                }
                if (string.IsNullOrEmpty(showmsg))
                {
                    if (IsNew)
                    {
                        ret.Add(bSjlascgjagjxb.AddSql(gjxb_model));
                        ListRz.Add(bRzsjlascgjagjxb.WrieteRzSql(gjxb_model, Czy, "add", "宫颈细胞检查数据新增"));
                    }
                    else
                    {
                        ret.Add(bSjlascgjagjxb.UpdateSql(gjxb_model));
                    }

                    //是否将事件的 宫颈细胞检查更新为 true
                    //如果事件未完成 更改状态
                    if (!scdj.lasc_gja_finish && scdj.lasc_gja && IsNew)
                    {
                        //宫颈癌事件数据库操作
                        ListRz.Add(bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "宫颈癌宫颈细胞检查数据提交"));
                        // The tag is appended once, in the same remove-then-append way as the HPV
                        // path, and only for a new cytology record on an open event.
                        scdj.lasc_process = scdj.lasc_process.Replace("[宫颈细胞检查]", "") + "[宫颈细胞检查]";
                        ret.Add(bSjlascscdj.UpdateSql(scdj));
                    }
                }
                else
                {
                    throw new Exception(showmsg);
                }
                // Validation failures have already thrown, so this commit is reached only for
                // valid data.
                DbHelper.ExecuteSqlTran(ret);

                //反写接口写入状态
                writebackupdate(Czy, "sj_lasc_gja_gjxb", scdj.djid, objTCT["sjid"].ToString());

                //报告单信息写入
                bbjlUpdate(gjxb_model.yhid, gjxb_model.djid, objTCT["ReportType"].ToString(), objTCT["BARCODE"].ToString(), objTCT["REPIDEA"].ToString(), objTCT["SEEINFO"].ToString(), objTCT["SERVGRP"].ToString(), objTCT["TESTGROUP"].ToString(), objTCT["BZRESULT"].ToString());

                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "宫颈细胞写入完成");
                if (ListRz.Count > 0)
                {
                    //检查事件执行日志
                    var rzTask = new System.Threading.Tasks.Task(() => {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception err)
                        {
                            dbll.bRzexcption.WriteExcption("ioGjxbSave", err, Czy);
                        }
                    });
                    rzTask.Start();
                }
            }
            catch (Exception err)
            {
                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "宫颈细胞写入异常信息：" + err.Message);
            }
        }

        /// <summary>
        ///     I/O接口宫颈癌病理诊断数据保存
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="scdj"></param>
        /// <param name="objZzbl"></param>
        private static void ioBlzdSave(loginCzy Czy, sj_lasc_scdj scdj, JObject objZzbl)
        {
            #region 组织病理诊断

            // ret and ListRz are declared outside the try. The pathology and final-diagnosis
            // records are committed in two separate transactions, and the second reuses this
            // variable.
            var ret = new System.Collections.ArrayList();
            var ListRz = new System.Collections.ArrayList();
            try
            {
                var IsNew = false;
                var showmsg = string.Empty;
                var blzd_model = bSjlascgjablzd.GetModel(Czy.yhid, scdj.djid);
                if (blzd_model == null)
                {
                    blzd_model = new sj_lasc_gja_blzd();
                    blzd_model.yhid = Czy.yhid;
                    blzd_model.djid = scdj.djid;
                    blzd_model.dwid = Czy.dwid;
                    blzd_model.zt = 0;
                    IsNew = true;
                }
                else
                {
                    //病理诊断事件入库日志记录   
                    ListRz.Add(bRzsjlascgjablzd.WrieteRzSql(blzd_model, Czy, "edit", "病理诊断数据更新"));
                }

                // BZRESULT must be present and becomes the pathology conclusion. The same text
                // also becomes the final diagnosis below.
                blzd_model.blzd = objZzbl["BZRESULT"].ToString();
                // A missing REPORTDATE keeps the stored date. On a new record that stored date is
                // the model's default.
                blzd_model.zdrq = objZzbl["REPORTDATE"] == null ? blzd_model.zdrq : Convert.ToDateTime(objZzbl["REPORTDATE"].ToString());
                // The diagnosing institution is the registration's screening unit, and its name is
                // filled from the unit code table when found.
                blzd_model.zdjgid = scdj.lasc_scdwid;
                var dwModel = bDmxtgldwdm.GetModel(Czy.yhid, blzd_model.zdjgid);
                if (dwModel != null)
                {
                    blzd_model.zdjgmc = dwModel.mc;
                }
                // An existing diagnostician id is kept, and only an empty one is filled from
                // DIADOCTOR.
                blzd_model.zdrid = string.IsNullOrEmpty(blzd_model.zdrid) ? objZzbl["DIADOCTOR"].ToString() : blzd_model.zdrid;
                // The name comes from the staff table when the id resolves. Otherwise the raw
                // DIADOCTOR text is used as the name.
                var ryMode = bDmxtgldwrydm.GetModel(Czy.yhid, blzd_model.zdrid);
                if (ryMode != null)
                {
                    blzd_model.zdr = ryMode.xm;
                }
                else
                {
                    blzd_model.zdr = objZzbl["DIADOCTOR"].ToString();
                }
                blzd_model.last_modified = System.DateTime.Now;
                if (System.DateTime.Compare(blzd_model.zdrq, System.DateTime.Now) > 0)
                {
                    showmsg = "检查日期不能大于当前日期";
                }
                else if (blzd_model.dwid != Czy.dwid)
                {
                    showmsg = "非本单位数据不能提交";
                }
                if (string.IsNullOrEmpty(showmsg))
                {
                    if (IsNew)
                    {
                        ret.Add(bSjlascgjablzd.AddSql(blzd_model));
                        ListRz.Add(bRzsjlascgjablzd.WrieteRzSql(blzd_model, Czy, "add", "组织病理数据新增"));
                    }
                    else
                    {
                        ret.Add(bSjlascgjablzd.UpdateSql(blzd_model));
                    }

                    //如果事件未完成 根据数据判断状态
                    if (!scdj.lasc_gja_finish && scdj.lasc_gja && IsNew)
                    {
                        //宫颈癌事件数据库操作
                        ListRz.Add(bRzsjlascscdj.WrieteRzSql(scdj, Czy, "edit", "组织病理数据提交"));
                        scdj.lasc_process = scdj.lasc_process.Replace("[组织病理]", "") + "[组织病理]";
                        ret.Add(bSjlascscdj.UpdateSql(scdj));
                    }
                    DbHelper.ExecuteSqlTran(ret);
                }
                else
                {
                    // A validation failure here is logged, not thrown, so processing continues
                    // into the final-diagnosis section.
                    bRzexcption.WriteExcption("ioBlzdSave", new Exception(showmsg), Czy);
                }
                #endregion

                #region 最终诊断

                // A fresh list is used so the final-diagnosis SQL commits on its own and the
                // pathology statements are not replayed.
                ret = new System.Collections.ArrayList();
                var zdjlIsNew = false;
                var zdjl_model = bSjlascgjazdjl.GetModel(Czy.yhid, scdj.djid);
                if (zdjl_model == null)
                {
                    zdjl_model = new sj_lasc_gja_zdjl();
                    zdjl_model.yhid = Czy.yhid;
                    zdjl_model.djid = scdj.djid;
                    zdjl_model.dwid = Czy.dwid;
                    zdjl_model.zt = 0;
                    zdjlIsNew = true;
                }
                else
                {
                    //最终诊断事件入库日志记录   
                    ListRz.Add(bRzsjlascgjazdjl.WrieteRzSql(zdjl_model, Czy, "edit", "最终诊断数据更新"));
                }

                zdjl_model.zdjl = objZzbl["BZRESULT"].ToString();
                // The final-diagnosis date is set from REPORTDATE only while it still holds the
                // null-date sentinel, so the first report date sticks across later results.
                // REPORTDATE must then be present and parseable.
                zdjl_model.zdrq = zdjl_model.zdrq == DefaultValue.DefaultValueForNullDate ? Convert.ToDateTime(objZzbl["REPORTDATE"].ToString()) : zdjl_model.zdrq;
                zdjl_model.zdjgid = scdj.lasc_scdwid;
                dwModel = bDmxtgldwdm.GetModel(Czy.yhid, zdjl_model.zdjgid);
                if (dwModel != null)
                {
                    zdjl_model.zdjgmc = dwModel.mc;
                }

                zdjl_model.zdrid = string.IsNullOrEmpty(zdjl_model.zdrid) ? objZzbl["DIADOCTOR"].ToString() : zdjl_model.zdrid;
                ryMode = bDmxtgldwrydm.GetModel(Czy.yhid, zdjl_model.zdrid);
                if (ryMode != null)
                {
                    zdjl_model.zdr = ryMode.xm;
                }
                else
                {
                    zdjl_model.zdr = objZzbl["DIADOCTOR"].ToString();
                }

                zdjl_model.last_modified = System.DateTime.Now;
                // showmsg is not cleared between the two sections. A pathology validation failure
                // therefore also blocks this save and the write-back, even when the dates here are
                // valid.
                if (System.DateTime.Compare(zdjl_model.zdrq, System.DateTime.Now) > 0)
                {
                    showmsg = "检查日期不能大于当前日期";
                }
                else if (zdjl_model.dwid != Czy.dwid)
                {
                    showmsg = "非本单位数据不能提交";
                }
                if (string.IsNullOrEmpty(showmsg))
                {
                    if (zdjlIsNew)
                    {
                        ret.Add(bSjlascgjazdjl.AddSql(zdjl_model));
                        ListRz.Add(bRzsjlascgjazdjl.WrieteRzSql(zdjl_model, Czy, "add", "最终诊断数据新增"));
                    }
                    else
                    {
                        ret.Add(bSjlascgjazdjl.UpdateSql(zdjl_model));
                    }
                    DbHelper.ExecuteSqlTran(ret);
                }
                else
                {
                    // As above, the failure is logged and execution continues. The report-record
                    // update further down runs regardless of validation.
                    bRzexcption.WriteExcption("ioBlzdSave", new Exception(showmsg), Czy);
                }
                //反写接口写入状态
                if (string.IsNullOrEmpty(showmsg))
                {
                    // The write-back is marked only when neither section failed validation.
                    writebackupdate(Czy, "sj_lasc_gja_blzd", scdj.djid, objZzbl["sjid"].ToString());
                }

                //报告单信息写入
                bbjlUpdate(blzd_model.yhid, blzd_model.djid, objZzbl["ReportType"].ToString(), objZzbl["BARCODE"].ToString(), objZzbl["REPIDEA"].ToString(), objZzbl["SEEINFO"].ToString(), objZzbl["SERVGRP"].ToString(), objZzbl["TESTGROUP"].ToString(), objZzbl["BZRESULT"].ToString());

                // The completion line is logged even if a validation message was recorded above,
                // because those failures do not throw.
                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "组织病理写入完成");
                if (ListRz.Count > 0)
                {
                    //回写事件日志
                    var rzTask = new System.Threading.Tasks.Task(() => {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception err)
                        {
                            dbll.bRzexcption.WriteExcption("ioBlzdSave", err, Czy);
                        }
                    });
                    rzTask.Start();
                }

                #endregion
            }
            catch (Exception err)
            {
                LogWrite.LogStreamWrite("LASC_AUTO_DATA【" + System.DateTime.Now.ToString("yyyyMMdd") + "】", "两癌筛查结果参数", "组织病理写入异常:" + err.Message);
            }
        }

        /// <summary>
        /// 报告单数据写入
        /// </summary>
        /// <param name="yhid"></param>
        /// <param name="djid"></param>
        /// <param name="bblx"></param>
        /// <param name="bbbh"></param>
        /// <param name="repidea"></param>
        /// <param name="seeinfo"></param>
        /// <param name="servgrp"></param>
        /// <param name="testgroup"></param>
        /// <param name="bzsm"></param>
        private static void bbjlUpdate(string yhid, string djid, string bblx, string bbbh, string repidea, string seeinfo, string servgrp, string testgroup, string bzsm)
        {
            // The report record is matched on user, registration, report type and barcode. Only an
            // existing record is updated, and nothing is created when it is missing.
            var model = bSjlascgjabbjl.GetModel(yhid, djid, bblx, bbbh);
            if (model != null)
            {
                model.repidea = repidea;
                model.seeinfo = seeinfo;
                model.servgrp = servgrp;
                model.testgroup = testgroup;
                model.bzsm = bzsm;
                // The five report fields are overwritten with the passed values, including null
                // for keys that were absent in the HPV item.
                bSjlascgjabbjl.Update(model);
            }
        }

        /// <summary>
        ///     回写接口更新
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="dyb"></param>
        /// <param name="dybid"></param>
        /// <param name="sjid"></param>
        private static void writebackupdate(loginCzy Czy, string dyb, string dybid, string sjid)
        {
            try
            {
                var ret = new ArrayList();
                // The write-back row is found by the item's sjid. Without it, nothing is marked
                // and no image is fetched.
                var model = bSjlascwriteback.GetModel(Czy.yhid, sjid);
                if (model != null)
                {
                    // The row is marked as received, with the local time stored as text, before
                    // any image work starts. A later download failure therefore leaves it marked
                    // as received.
                    model.GetStatus = true;
                    model.GetTime = System.DateTime.Now.ToString();
                    bSjlascwriteback.Update(model);

                    // The filter picks the caller's HTTP interface setting for report images, and
                    // the dwid is quoted by doubling single quotes. Only the first matching row's
                    // address is used as the base URL.
                    var slectsql = " and iotype='http' and dwid='" + (Czy.dwid ?? string.Empty).Replace("'", "''") + "' and ioprop='LASCIMG'";
                    var list = dbll.bDmxtgliosetting.GetModelFilter(Czy.yhid, slectsql);
                    if (list.Count > 0)
                    {

                        // A download happens only when the row asks for images and has a relative
                        // image URL.
                        if (model.GetImages && !string.IsNullOrEmpty(model.ImgagesUrl))
                        {
                            // An empty returned path means no photo row is written.
                            var imgstring = downloadPicture(model, list[0].ioaddress);
                            if (!string.IsNullOrEmpty(imgstring))
                            {
                                var newmodel = new sj_photo_img();
                                newmodel.yhid = Czy.yhid;
                                newmodel.dyb = dyb;
                                newmodel.dybid = dybid;
                                newmodel.zt = 0;
                                newmodel.last_modified = System.DateTime.Now;
                                newmodel.httpurl = imgstring;
                                // The photo row links the file to the saved result by the table
                                // name and the registration djid passed in by the caller.
                                bSjphotoimg.Add(newmodel);
                            }
                        }
                    }

                }
            }
            catch (Exception err)
            {
                // Any error here, including a download failure, is logged and not rethrown, so the
                // result data that was already committed stays in place.
                dbll.bRzexcption.WriteExcption("writebackupdate", err, Czy);
            }
        }

        /// <summary>
        ///  图片下载
        /// </summary>
        /// <param name="writeback"></param>
        /// <param name="strurl"></param>
        /// <returns></returns>
        private static string downloadPicture(sj_lasc_writeback writeback, string strurl)
        {
            // Files go under REPORTS beside the application, in one folder per ReportType, and are
            // named Id_AdiconBarcode.pdf.
            var reports = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "REPORTS"); // BaseDirectory need not end with a separator (Mono)
            var path = reports + @"\" + writeback.ReportType + @"\" + writeback.Id + "_" + writeback.AdiconBarcode + ".pdf";
            //根目录判定
            if (!System.IO.Directory.Exists(reports))
            {
                System.IO.Directory.CreateDirectory(reports);
            }
            //报告类型目录判定
            if (!System.IO.Directory.Exists(reports + @"\" + writeback.ReportType))
            {
                System.IO.Directory.CreateDirectory(reports + @"\" + writeback.ReportType);
            }
            //路径文件判定
            if (System.IO.File.Exists(path))
            {
                // An existing file is deleted first, so opening in Append mode below always starts
                // an empty file and a re-sent result replaces the old PDF.
                System.IO.File.Delete(path);
            }

            System.IO.FileStream FileStream = new System.IO.FileStream(path, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite);
            try
            {
                // The request URL is the configured base address with the relative image URL
                // appended directly, with no separator added.
                System.Net.HttpWebRequest myHttpWebRequest = System.Net.WebRequest.Create(strurl + writeback.ImgagesUrl) as System.Net.HttpWebRequest;
                System.Net.HttpWebResponse myHttpWebResponse = myHttpWebRequest.GetResponse() as System.Net.HttpWebResponse;
                //取得远程文件流
                System.IO.Stream myStream = myHttpWebResponse.GetResponseStream();
                // The body is copied in 1024-byte chunks until Read returns 0.
                byte[] btArry = new byte[1024];
                int contentSize = 0;//文件的大小
                                    //读取远程文件  
                int size = myStream.Read(btArry, 0, btArry.Length);
                while (size > 0)
                {
                    contentSize += size;
                    FileStream.Write(btArry, 0, size);
                    size = myStream.Read(btArry, 0, btArry.Length);
                }
                myStream.Close();
                myHttpWebResponse.Close();
            }
            finally
            {
                //关闭输出流  
                FileStream.Close();
                // The file handle is released even when the request or the copy throws. The
                // exception then propagates to the write-back catch.
                FileStream.Dispose();
            }
            // The stored path is relative and uses forward slashes. For example, ReportType "TCT",
            // Id "123" and barcode "A1" give "REPORTS/TCT/123_A1.pdf".
            return @"REPORTS/" + writeback.ReportType + "/" + writeback.Id + "_" + writeback.AdiconBarcode+".pdf";
        }

        #endregion
        #endregion
    }
}
