/*
 * Connects this application to an external hospital information system over HTTP. It pulls visit
 * patient lists from a configured endpoint and accepts write-back notifications, storing them once
 * each before asking the external side for results. It also accepts automatic-collection triggers
 * whose LIS (lab) and PACS (imaging) payloads are saved on a background task as orders, result
 * sheets, indicator rows and image rows. Every saver follows the same find-or-create pattern: look
 * up an existing row with a filter, reuse it and queue an "edit" log statement, or build a new
 * row. Rows are written right away, while log statements collect in an ArrayList run in one
 * transaction at the end. Write-back records are found by a key that joins the data type,
 * RegisterId and KeyValue, which is also how BZ_IO_WriteBack builds their sjid.
 */
using System;
using System.IO;
using System.Data;
using System.Text;
using System.Web;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JGeneral;
using db;
using dbll;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        /// <summary>
        /// 获取就诊病人信息
        /// </summary>
        public static List<I_Patiens> BZ_IO_PatienList(loginCzy Czy, JArray arrParame)
        {
            // Starts as an empty list, so callers get an empty list, not null, when there is no
            // setting, the type is not "http", the status is not StatusCode._200, or parsing
            // throws.
            List<I_Patiens> DataPatiens = new List<I_Patiens>();
            dm_xtgl_iosetting ioSetting = ioSettingLoad(Czy, "http", "HISPatien", "就诊病人接口");
            if (ioSetting != null)
            {
                if (ioSetting.iotype == "http")
                {
                    // The unit and user fields go in first and the caller's name/value pairs are
                    // appended. Dictionary.Add throws on a repeated name, including one that
                    // repeats dwid, dwmc or yhid. Because this loop sits outside the try, that
                    // exception reaches the caller.
                    Dictionary<string, string> Parames = new Dictionary<string, string>();
                    Parames.Add("dwid", Czy.dwid);
                    Parames.Add("dwmc", Czy.dwmc);
                    Parames.Add("yhid", Czy.yhid);
                    foreach (JObject obj in arrParame)
                    {
                        Parames.Add(obj["paramename"].ToString(), obj["paramevalue"].ToString());
                    }
                    // Any failure reading the reply, including a reply without statusCode, is
                    // caught below and logged, and the empty list is returned.
                    JObject res = httpSend(ioSetting, Parames);
                    try
                    {
                        if (res["statusCode"].ToString() == StatusCode._200)
                        {
                            // The "data" member must be a JSON array whose items map onto
                            // I_Patiens.
                            DataPatiens = JsonConvert.DeserializeObject<List<I_Patiens>>(res["data"].ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        bRzexcption.WriteExcption("BZ_IO_PatienList", ex, Czy);
                    }
                }
            }
            return DataPatiens;
        }

        /// <summary>
        /// HIS回写
        /// </summary>
        public static string BZ_IO_WriteBack(HttpRequest res)
        {
            // Stays 400 with an empty message when the list is empty, and 400 with the exception
            // text when anything outside the per-item loop throws.
            string statusCode = StatusCode._400;
            string message = string.Empty;
            JObject resJson = new JObject();
            JArray arrErr = new JArray();
            try
            {
                string yhid = res["yhid"];
                string dwid = res["dwid"];
                // Builds a synthetic operator from the request, so rows and logs written here
                // carry the request's unit and user and a fixed operator id.
                loginCzy Czy = new loginCzy();
                Czy.dwid = dwid;
                Czy.yhid = yhid;
                Czy.czyid = "BZ_IO_WriteBack";
                Czy.xm = "IO";
                // The "list" field is a JSON array of write-back records. If it is absent or not
                // an array, deserialising throws and the outer catch reports the error.
                List<sj_his_writeback> Datalist = JsonConvert.DeserializeObject<List<sj_his_writeback>>(res["list"]);
                // The raw payload is logged before any processing, so it is kept even when every
                // item later fails.
                interfaceWriteRz(Czy.yhid, Czy.dwid, "WriteBack", "结果产生通知回写", res["list"].ToString());
                // An empty array leaves the default 400 status in place and skips the result fetch
                // below.
                if (Datalist.Count > 0)
                {
                    ArrayList SqlArray = new ArrayList();
                    foreach (sj_his_writeback obj in Datalist)
                    {
                        try
                        {
                            // Duplicate check on unit, PatientID, RegisterId, KeyValue and
                            // DataType. An item that already exists is skipped without error and
                            // still counts toward success.
                            List<sj_his_writeback> objHaveList = bSjhiswriteback.GetModelFilter(yhid, " and dwid='" + EscapeSqlLiteral(dwid) + "' and PatientID='" + EscapeSqlLiteral(obj.PatientID) + "' and RegisterId='" + EscapeSqlLiteral(obj.RegisterId) + "' and KeyValue='" + EscapeSqlLiteral(obj.KeyValue) + "' and DataType='" + EscapeSqlLiteral(obj.DataType) + "'");
                            if (objHaveList.Count == 0)
                            {
                                // The sjid is the data type, register id and key joined together.
                                // For example, "LIS" + "R1" + "K9" gives "LISR1K9", which is the
                                // shorter key LisWriteSave and PacsWriteSave fall back to when
                                // marking a record as received.
                                obj.sjid = obj.DataType + obj.RegisterId + obj.KeyValue;
                                obj.yhid = yhid;
                                obj.dwid = dwid;
                                obj.WriteTime = DateTime.Now;
                                obj.zt = 0;
                                obj.last_modified = DateTime.Now;
                                // Number falls back to PatientID so later visit searches always
                                // have a value to match on.
                                if (string.IsNullOrEmpty(obj.Number))
                                {
                                    obj.Number = obj.PatientID;
                                }
                                // The log statement is queued before the row is added, and the row
                                // is written at once. The log rows themselves are only written by
                                // the transaction after the loop.
                                SqlArray.Add(bRzsjhiswriteback.WrieteRzSql(obj, Czy, "add", "接口数据回写"));
                                bSjhiswriteback.Add(obj);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failed item is echoed back in the response "data" array so the
                            // sender can see which records were not stored.
                            arrErr.Add(JObject.Parse(JsonConvert.SerializeObject(obj)));
                            bRzexcption.WriteExcption("BZ_IO_WriteBack", ex, Czy);
                        }
                    }
                    // Runs the queued log statements for every item that succeeded, even when
                    // others failed.
                    JDBGeneral.DbHelper.ExecuteSqlTran(SqlArray);
                    statusCode = StatusCode._200;
                    message = "数据处理完成";
                    if (arrErr.Count > 0)
                    {
                        // "201" marks a partial result: at least one item threw, and the rest were
                        // stored.
                        statusCode = "201";
                        message = "数据部分完成";
                    }
                    // Runs after storing so the external side is asked for results only once the
                    // notifications exist. The call returns immediately because the work runs on a
                    // background task.
                    BZ_IO_WriteResult(res, Czy.yhid, Czy.dwid);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            resJson.Add("statusCode", statusCode);
            resJson.Add("message", message);
            resJson.Add("data", arrErr);
            return JsonConvert.SerializeObject(resJson);
        }

        /// <summary>
        /// Asks the external system, through the "HisResultLoad" setting, to deliver results for
        /// this unit and user. The HTTP call runs on a started task that is not awaited, so the
        /// caller never waits on it and never sees its errors.
        /// </summary>
        public static void BZ_IO_WriteResult(HttpRequest res, string yhid, string dwid)
        {
            loginCzy Czy = new loginCzy();
            // Empty arguments fall back to the request fields, which lets callers pass empty
            // strings and rely on the request alone.
            Czy.dwid = string.IsNullOrEmpty(dwid) ? res["dwid"] : dwid;
            Czy.yhid = string.IsNullOrEmpty(yhid) ? res["yhid"] : yhid;
            Czy.czyid = "BZ_IO_WriteResult";
            Czy.xm = "IO";
            // The operator is built before the task starts, so the task body reads no request
            // data. Exceptions inside it are only logged.
            Task task = new Task(() =>
            {
                try
                {
                    Dictionary<string, string> Parames = new Dictionary<string, string>();
                    Parames.Add("dwid", Czy.dwid);
                    Parames.Add("dwmc", Czy.dwmc);
                    Parames.Add("yhid", Czy.yhid);
                    dm_xtgl_iosetting ioSetting = ioSettingLoad(Czy, "http", "HisResultLoad", "通用结果提取接口");
                    httpSend(ioSetting, Parames);
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("BZ_IO_WriteResult", ex, Czy);
                }
            });
            task.Start();
        }

        /// <summary>
        /// 自动数据收集触发
        /// </summary>
        public static void BZ_IO_LisAutoWrite(HttpRequest res)
        {
            // The request values are copied into locals before the task starts. The request object
            // itself is still passed to the PACS and PRE savers, which use it to resolve file
            // paths.
            loginCzy Czy = new loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            string DataType = res["DataType"];
            string resultData = res["resultData"];
            Task task = new Task(() =>
            {
                try
                {
                    // resultData is a JSON envelope with statusCode and data. A status other than
                    // StatusCode._200 is ignored without logging. A DataType other than LIS, PACS
                    // or PRE matches no case and does nothing.
                    JObject resJson = JObject.Parse(resultData);
                    if (resJson["statusCode"].ToString() == StatusCode._200)
                    {
                        switch (DataType)
                        {
                            case "LIS":
                                // An empty data array skips the saver entirely, so no SQL is run
                                // and no trigger fires.
                                List<I_Lis> DataLis = JsonConvert.DeserializeObject<List<I_Lis>>(resJson["data"].ToString());
                                if (DataLis.Count > 0)
                                {
                                    LisWriteSave(Czy, DataLis);
                                }
                                break;
                            case "PACS":
                                List<I_Pacs> DataPacs = JsonConvert.DeserializeObject<List<I_Pacs>>(resJson["data"].ToString());
                                if (DataPacs.Count > 0)
                                {
                                    PacsWriteSave(res, Czy, DataPacs);
                                }
                                break;
                            case "PRE":
                                List<I_Pre> DataPre = JsonConvert.DeserializeObject<List<I_Pre>>(resJson["data"].ToString());
                                if (DataPre.Count > 0)
                                {
                                    PreWriteSave(res, Czy, DataPre);
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Parse or save errors that escape the savers' own per-item handlers are
                    // logged here; the trigger's caller never sees them.
                    bRzexcption.WriteExcption("BZ_IO_LisAutoWrite", ex, Czy);
                }
            });
            task.Start();
        }

        /// <summary>
        /// For each lab result, the method finds the visit, finds or creates the order and the lab
        /// sheet, and upserts one indicator row per result line. It sets the sheet's
        /// normal/abnormal summary and marks the matching write-back record. Visits touched in this
        /// call are then passed to otherInterfaceTrigger.
        /// </summary>
        private static void LisWriteSave(loginCzy Czy, List<I_Lis> LisArray)
        {
            // Counts orders created in this call. It is both the new order's sequence number and
            // the offset added to bgdh when a generated order number is needed.
            int num = 1;
            // Base order number made from today's yyMMdd digits followed by "00". It is used only
            // when no order number for today exists yet, so the first generated number is that
            // value plus 1.
            int bgdh = Convert.ToInt32(DateTime.Now.ToString("yyMMdd") + "00");
            // Finds the highest numeric order number that starts with today's digits, and new
            // numbers continue after it. For example, if the maximum is X, the first created order
            // without an AppNo gets X+1 and the next gets X+2.
            Object obj = JDBGeneral.DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl where yzdh like '" + DateTime.Now.ToString("yyMMdd") + "%'");
            if (obj != null)
            {
                bgdh = Convert.ToInt32(obj);
            }
            ArrayList SqlArray = new ArrayList();
            List<sj_fybj_jzjl> jzjlList = new List<sj_fybj_jzjl>();
            // Keyed by visit id so each visit is added to jzjlList only once, however many results
            // belong to it.
            Dictionary<string, sj_fybj_jzjl> jzjlDic = new Dictionary<string, sj_fybj_jzjl>();
            foreach (I_Lis Lis in LisArray)
            {
                try
                {
                    string tableName = string.Empty;
                    string tableId = string.Empty;
                    string remark = string.Empty;
                    // For results from the "两癌筛查" department, the screening registration found by
                    // AppNo supplies the table name, id and remark used to narrow the visit
                    // search. For all other departments those three stay empty.
                    if (Lis.AppDepartmentsName == "两癌筛查")
                    {
                        sj_lasc_scdj sj_LascScdj = bSjlascscdj.ObjContack(Czy, Lis.AppNo);
                        if (sj_LascScdj != null)
                        {
                            tableName = "sj_lasc_scdj";
                            tableId = sj_LascScdj.djid;
                            remark = sj_LascScdj.djid;
                        }
                    }
                    sj_fybj_jzjl sj_fybjjzjl = bSjfybjjzjl.jzjlSearch(Czy, Lis.PatientID, Lis.RegisterId, Lis.Number, tableName, tableId, remark);
                    if (sj_fybjjzjl != null)
                    {
                        if (!jzjlDic.ContainsKey(sj_fybjjzjl.jzid))
                        {
                            jzjlDic.Add(sj_fybjjzjl.jzid, sj_fybjjzjl);
                            jzjlList.Add(sj_fybjjzjl);
                        }
                        sj_fybj_yzjl sj_fybjyzjl = new sj_fybj_yzjl();
                        // Reuses the most recently modified order with the same item name in this
                        // visit. Repeated results for one item therefore update the same order
                        // instead of creating new ones.
                        List<sj_fybj_yzjl> yzjlList = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yzmc='" + EscapeSqlLiteral(Lis.InspectionItems) + "' order by last_modified desc");
                        if (yzjlList.Count > 0)
                        {
                            sj_fybjyzjl = yzjlList[0];
                        }
                        else
                        {
                            sj_fybjyzjl.yhid = Czy.yhid;
                            sj_fybjyzjl.yzid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            sj_fybjyzjl.yzmc = Lis.InspectionItems;
                            sj_fybjyzjl.yzfl = "化验";
                            sj_fybjyzjl.sjid = JString.GetStrRandom(4) + JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            sj_fybjyzjl.jzid = sj_fybjjzjl.jzid;
                            // The external application number becomes the order number. Only when
                            // AppNo is empty is a number generated from bgdh and num.
                            if (string.IsNullOrEmpty(Lis.AppNo))
                            {
                                sj_fybjyzjl.yzdh = (bgdh + num).ToString();
                            }
                            else
                            {
                                sj_fybjyzjl.yzdh = Lis.AppNo;
                            }
                            sj_fybjyzjl.sl = 1;
                            sj_fybjyzjl.free = false;
                            sj_fybjyzjl.xh = num;
                            sj_fybjyzjl.process = "已完成";
                            sj_fybjyzjl.zt = 0;
                            sj_fybjyzjl.lrr = Czy.xm;
                            sj_fybjyzjl.lrrid = Czy.ryid;
                            sj_fybjyzjl.lrsj = DateTime.Now;
                            sj_fybjyzjl.dwid = Czy.dwid;
                            sj_fybjyzjl.dy = false;
                            sj_fybjyzjl.last_modified = DateTime.Now;
                            // The new order is written immediately so the sheet and indicator
                            // lookups below can reference its yzid. Its log statement waits for
                            // the final transaction.
                            bSjfybjyzjl.Add(sj_fybjyzjl);
                            SqlArray.Add(bRzsjfybjyzjl.WrieteRzSql(sj_fybjyzjl, Czy, "add", "数据采集生成医嘱信息"));
                            num++;
                        }
                        bool haveFybjyzjlhyjc = true;
                        sj_fybj_yzjl_hyjc sj_FybjYzjlHyjc = new sj_fybj_yzjl_hyjc();
                        // One lab sheet per order and visit within the unit. When a sheet is
                        // found, the method updates it instead of inserting and queues an "edit"
                        // log entry.
                        List<sj_fybj_yzjl_hyjc> hyjcList = bSjfybjyzjlhyjc.GetModelFilter(Czy.yhid, " and yzid='" + EscapeSqlLiteral(sj_fybjyzjl.yzid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yhid='" + EscapeSqlLiteral(Czy.yhid) + "' and dwid='" + EscapeSqlLiteral(Czy.dwid) + "'");
                        if (hyjcList.Count > 0)
                        {
                            sj_FybjYzjlHyjc = hyjcList[0];
                            haveFybjyzjlhyjc = false;
                            SqlArray.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(sj_FybjYzjlHyjc, Czy, "edit", "化验数据采集,化验单更新"));
                        }
                        else
                        {
                            sj_FybjYzjlHyjc.yhid = Czy.yhid;
                            // A new sheet gets a GUID id in "N" form (32 hex digits, no hyphens).
                            // The indicator rows below copy this id.
                            sj_FybjYzjlHyjc.hyid = Guid.NewGuid().ToString("N");
                            sj_FybjYzjlHyjc.yzid = sj_fybjyzjl.yzid;
                            sj_FybjYzjlHyjc.jzid = sj_fybjyzjl.jzid;
                            sj_FybjYzjlHyjc.dwid = Czy.dwid;
                            sj_FybjYzjlHyjc.zt = 0;
                            sj_FybjYzjlHyjc.last_modified = DateTime.Now;
                        }
                        // These fields are overwritten on both the new and the existing path, so a
                        // repeated result replaces the earlier executor, reviewer, times and
                        // instrument.
                        sj_FybjYzjlHyjc.jglx = "采集";
                        sj_FybjYzjlHyjc.zxys = Lis.Executor;
                        // Resolves the executor's name to a staff id by exact name match within
                        // the unit. When no match exists, the raw name is stored in the id field.
                        List<dm_xtgl_dw_rydm> userList = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(Lis.Executor) + "'");
                        if (userList.Count > 0)
                        {
                            sj_FybjYzjlHyjc.zxysid = userList[0].ryid;
                        }
                        else
                        {
                            sj_FybjYzjlHyjc.zxysid = Lis.Executor;
                        }
                        sj_FybjYzjlHyjc.zxsj = Lis.executionTime;
                        sj_FybjYzjlHyjc.shys = Lis.Reviewer;
                        // Same name-to-id resolution for the reviewer, with the same fallback to
                        // the raw name.
                        userList = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(Lis.Reviewer) + "'");
                        if (userList.Count > 0)
                        {
                            sj_FybjYzjlHyjc.shysid = userList[0].ryid;
                        }
                        else
                        {
                            sj_FybjYzjlHyjc.shysid = Lis.Reviewer;
                        }
                        sj_FybjYzjlHyjc.shsj = Lis.ReviewerTime;
                        sj_FybjYzjlHyjc.yqmc = Lis.InstrumentName;
                        sj_FybjYzjlHyjc.last_modified = DateTime.Now;
                        // The summary starts as "未见异常" and switches to "异常" the first time any
                        // indicator's evaluation is "↑" or "↓", then stays there. For example,
                        // evaluations "", "↑", "" give "异常".
                        string hyjg = "未见异常";
                        ArrayList hyjcmxSqlArray = new ArrayList();

                        foreach (ObjLisMx mx in Lis.LisMx)
                        {
                            bool haveFybjyzjlhyjcmx = true;
                            sj_fybj_yzjl_hyjc_mx sj_FybjYzjlHyjcMx = new sj_fybj_yzjl_hyjc_mx();
                            // An indicator row is matched by sheet, visit, order and the incoming
                            // indicator name. A match is updated and logged as "edit"; otherwise a
                            // new row is built.
                            List<sj_fybj_yzjl_hyjc_mx> hyjcmxList = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and hyid='" + EscapeSqlLiteral(sj_FybjYzjlHyjc.hyid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yzid='" + EscapeSqlLiteral(sj_fybjyzjl.yzid) + "' and xmmc='" + EscapeSqlLiteral(mx.IndicatorName) + "'");
                            if (hyjcmxList.Count > 0)
                            {
                                sj_FybjYzjlHyjcMx = hyjcmxList[0];
                                SqlArray.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(sj_FybjYzjlHyjcMx, Czy, "edit", "化验指标更新"));
                                haveFybjyzjlhyjcmx = false;
                            }
                            else
                            {
                                sj_FybjYzjlHyjcMx.yhid = sj_FybjYzjlHyjc.yhid;
                                sj_FybjYzjlHyjcMx.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                sj_FybjYzjlHyjcMx.hyid = sj_FybjYzjlHyjc.hyid;
                                sj_FybjYzjlHyjcMx.jzid = sj_FybjYzjlHyjc.jzid;
                                sj_FybjYzjlHyjcMx.yzid = sj_FybjYzjlHyjc.yzid;
                                sj_FybjYzjlHyjcMx.zt = 0;
                                sj_FybjYzjlHyjcMx.dwid = Czy.dwid;
                            }
                            // Looks up a standard lab item by instrument, indicator name and code.
                            // When one is found, its name and order value replace the incoming
                            // ones; otherwise the raw name and code are stored.
                            dm_xtgl_hyjcxm hyjcxm = bDmxtgljczbys.GetLisBzMode(sj_FybjYzjlHyjc.yhid, sj_FybjYzjlHyjc.dwid, "化验", Lis.InstrumentName, mx.IndicatorName, mx.IndicatorCode);
                            if (hyjcxm != null)
                            {
                                sj_FybjYzjlHyjcMx.xmmc = hyjcxm.mc;
                                sj_FybjYzjlHyjcMx.ywsx = hyjcxm.ywsx;
                            }
                            else
                            {
                                sj_FybjYzjlHyjcMx.xmmc = mx.IndicatorName;
                                sj_FybjYzjlHyjcMx.ywsx = mx.IndicatorCode;
                            }
                            sj_FybjYzjlHyjcMx.jg = mx.Result;
                            sj_FybjYzjlHyjcMx.pj = mx.Evaluate;
                            sj_FybjYzjlHyjcMx.ckbz = mx.Standard;
                            sj_FybjYzjlHyjcMx.xh = mx.No;
                            sj_FybjYzjlHyjcMx.last_modified = DateTime.Now;
                            // Indicator SQL goes into a list for this result only, which runs in
                            // its own transaction after the sheet is saved.
                            if (haveFybjyzjlhyjcmx)
                            {
                                hyjcmxSqlArray.Add(bSjfybjyzjlhyjcmx.AddSql(sj_FybjYzjlHyjcMx));
                            }
                            else
                            {
                                hyjcmxSqlArray.Add(bSjfybjyzjlhyjcmx.UpdateSql(sj_FybjYzjlHyjcMx));
                            }
                            if ((sj_FybjYzjlHyjcMx.pj == "↑" || sj_FybjYzjlHyjcMx.pj == "↓") && hyjg == "未见异常")
                            {
                                hyjg = "异常";
                            }
                        }
                        sj_FybjYzjlHyjc.hyjg = hyjg;
                        // The sheet is added or updated before the indicator SQL runs, so the rows
                        // it owns are written after it exists.
                        if (haveFybjyzjlhyjc)
                        {
                            bSjfybjyzjlhyjc.Add(sj_FybjYzjlHyjc);
                        }
                        else
                        {
                            bSjfybjyzjlhyjc.Update(sj_FybjYzjlHyjc);
                        }
                        JDBGeneral.DbHelper.ExecuteSqlTran(hyjcmxSqlArray);
                        //回写状态
                        sj_his_writeback hisFy = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + Lis.RegisterId + Lis.KeyValue + Lis.AppNo);
                        if (hisFy == null)
                        {
                            hisFy = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + Lis.RegisterId + Lis.KeyValue);
                        }
                        if (hisFy != null)
                        {
                            hisFy.GetState = true;
                            hisFy.GetTime = DateTime.Now;
                            bSjhiswriteback.Update(hisFy);
                        }
                        // The notification is sent only after the order, sheet and indicators are
                        // saved.
                        AppOpenIFS.OpenIFS.MessageInfoSend(sj_fybjjzjl, sj_fybjyzjl, "检查报告");
                    }
                    else
                    {
                        // When no visit matches, no rows are written. The write-back record, if
                        // found by either key, gets zt = 1 so the unmatched result stays recorded.
                        sj_his_writeback hisFy = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + Lis.RegisterId + Lis.KeyValue + Lis.AppNo);
                        if (hisFy == null)
                        {
                            hisFy = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + Lis.RegisterId + Lis.KeyValue);
                        }
                        if (hisFy != null)
                        {
                            hisFy.zt = 1;
                            hisFy.last_modified = DateTime.Now;
                            bSjhiswriteback.Update(hisFy);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are caught per result, so one bad result does not stop the others.
                    // Rows already written for that result are not undone.
                    bRzexcption.WriteExcption("LisWriteSave", ex, Czy);
                }
            }
            // Runs every queued log statement for all results in one transaction after the loop.
            JDBGeneral.DbHelper.ExecuteSqlTran(SqlArray);
            if (jzjlList.Count > 0)
            {
                // The trigger runs only when at least one visit was matched, and gets each visit
                // once.
                otherInterfaceTrigger(Czy, jzjlList);
            }
        }

        /// <summary>
        /// Saves imaging results with the same visit, order and write-back steps as LisWriteSave.
        /// Differences: the visit search never uses screening data, the order id is the external
        /// KeyValue, the order number is always AppNo, and results go to an imaging sheet with
        /// image rows.
        /// </summary>
        private static void PacsWriteSave(HttpRequest res, loginCzy Czy, List<I_Pacs> PacsArray)
        {
            // Here num is only the sequence number of orders created in this call; order numbers
            // are not generated.
            int num = 1;
            ArrayList SqlArray = new ArrayList();
            foreach (I_Pacs Pacs in PacsArray)
            {
                try
                {
                    sj_fybj_jzjl sj_fybjjzjl = bSjfybjjzjl.jzjlSearch(Czy, Pacs.PatientID, Pacs.RegisterId, Pacs.Number, string.Empty, string.Empty, string.Empty);
                    if (sj_fybjjzjl != null)
                    {
                        sj_fybj_yzjl sj_fybjyzjl = new sj_fybj_yzjl();
                        List<sj_fybj_yzjl> yzjlList = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yzmc='" + EscapeSqlLiteral(Pacs.InspectionItems) + "' order by last_modified desc");
                        if (yzjlList.Count > 0)
                        {
                            sj_fybjyzjl = yzjlList[0];
                        }
                        else
                        {
                            sj_fybjyzjl.yhid = Czy.yhid;
                            // The order id is the external KeyValue, so the imaging sheet and
                            // images are tied to that key.
                            sj_fybjyzjl.yzid = Pacs.KeyValue;
                            sj_fybjyzjl.yzmc = Pacs.InspectionItems;
                            sj_fybjyzjl.yzfl = "影像";
                            sj_fybjyzjl.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            sj_fybjyzjl.jzid = sj_fybjjzjl.jzid;
                            sj_fybjyzjl.yzdh = Pacs.AppNo;
                            sj_fybjyzjl.sl = 1;
                            sj_fybjyzjl.free = false;
                            sj_fybjyzjl.xh = num;
                            sj_fybjyzjl.process = "已完成";
                            sj_fybjyzjl.zt = 0;
                            sj_fybjyzjl.lrr = Czy.xm;
                            sj_fybjyzjl.lrrid = Czy.ryid;
                            sj_fybjyzjl.lrsj = DateTime.Now;
                            sj_fybjyzjl.dwid = Czy.dwid;
                            sj_fybjyzjl.dy = false;
                            sj_fybjyzjl.last_modified = DateTime.Now;
                            bSjfybjyzjl.Add(sj_fybjyzjl);
                            SqlArray.Add(bRzsjfybjyzjl.WrieteRzSql(sj_fybjyzjl, Czy, "add", "数据采集生成医嘱信息"));
                            num++;
                        }
                        // The whole incoming record is logged before the sheet is written.
                        interfaceWriteRz(Czy.yhid, Czy.dwid, "PacsWriteSave", "PACS结果写影像单", JsonConvert.SerializeObject(Pacs));
                        bool havePacsYxjc = true;
                        sj_fybj_yzjl_yxjc yzjlyxjc = new sj_fybj_yzjl_yxjc();
                        // One imaging sheet per order and visit within the unit. When it already
                        // exists it is updated and logged as "edit".
                        List<sj_fybj_yzjl_yxjc> yxjcList = bSjfybjyzjlyxjc.GetModelFilter(Czy.yhid, " and yzid='" + EscapeSqlLiteral(sj_fybjyzjl.yzid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yhid='" + EscapeSqlLiteral(Czy.yhid) + "' and dwid='" + EscapeSqlLiteral(Czy.dwid) + "'");
                        if (yxjcList.Count > 0)
                        {
                            yzjlyxjc = yxjcList[0];
                            havePacsYxjc = false;
                            SqlArray.Add(bRzsjfybjyzjlyxjc.WrieteRzSql(yzjlyxjc, Czy, "edit", "影像数据采集,影像单更新"));
                        }
                        else
                        {
                            yzjlyxjc.yhid = Czy.yhid;
                            yzjlyxjc.yxid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            yzjlyxjc.yzid = sj_fybjyzjl.yzid;
                            yzjlyxjc.jzid = sj_fybjyzjl.jzid;
                            yzjlyxjc.dwid = Czy.dwid;
                            yzjlyxjc.zt = 0;
                            yzjlyxjc.last_modified = DateTime.Now;
                        }
                        yzjlyxjc.jglx = "采集";
                        yzjlyxjc.zxys = Pacs.Inspector;
                        // Inspector and reviewer names resolve to staff ids by exact name, falling
                        // back to the raw name, as in the lab saver.
                        List<dm_xtgl_dw_rydm> userList = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(Pacs.Inspector) + "'");
                        if (userList.Count > 0)
                        {
                            yzjlyxjc.zxysid = userList[0].ryid;
                        }
                        else
                        {
                            yzjlyxjc.zxysid = Pacs.Inspector;
                        }
                        yzjlyxjc.zxsj = Pacs.InspectionTime;
                        yzjlyxjc.shys = Pacs.Reviewer;
                        userList = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(Pacs.Reviewer) + "'");
                        if (userList.Count > 0)
                        {
                            yzjlyxjc.shysid = userList[0].ryid;
                        }
                        else
                        {
                            yzjlyxjc.shysid = Pacs.Reviewer;
                        }
                        yzjlyxjc.shsj = Pacs.ReviewerTime;
                        yzjlyxjc.yqmc = Pacs.InstrumentName;
                        yzjlyxjc.jcbw = Pacs.ExaminationSite;
                        // The summary is always set to "未见异常", whatever the findings text says;
                        // the findings and conclusion are stored unchanged.
                        yzjlyxjc.yxjg = "未见异常";
                        yzjlyxjc.yxlr = Pacs.ImagingFindings;
                        yzjlyxjc.yxjl = Pacs.ImagingConclusion;
                        yzjlyxjc.xh = 0;
                        yzjlyxjc.last_modified = DateTime.Now;
                        if (havePacsYxjc)
                        {
                            bSjfybjyzjlyxjc.Add(yzjlyxjc);
                        }
                        else
                        {
                            bSjfybjyzjlyxjc.Update(yzjlyxjc);
                        }
                        //图片写入
                        ArrayList yzjlyxjcyxSqlArray = new ArrayList();
                        // Each image is matched to an existing image row by sheet, visit, order
                        // and file type. So within one sheet a file type maps to the single row
                        // found, or to a new one.
                        foreach (ObjPacsImage PacsImg in Pacs.Imgs)
                        {
                            bool havePacsyx = true;
                            sj_fybj_yzjl_yxjc_yx yzjlyxjcyx = new sj_fybj_yzjl_yxjc_yx();
                            List<sj_fybj_yzjl_yxjc_yx> yxList = bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid, " and yxid='" + EscapeSqlLiteral(yzjlyxjc.yxid) + "' and jzid='" + EscapeSqlLiteral(sj_fybjjzjl.jzid) + "' and yzid='" + EscapeSqlLiteral(sj_fybjyzjl.yzid) + "' and yxlx='" + EscapeSqlLiteral(PacsImg.FileType) + "'");
                            if (yxList.Count > 0)
                            {
                                yzjlyxjcyx = yxList[0];
                                SqlArray.Add(bRzsjfybjyzjlyxjcyx.WrieteRzSql(yzjlyxjcyx, Czy, "edit", "影像文件更新"));
                                havePacsyx = false;
                            }
                            else
                            {
                                yzjlyxjcyx = new sj_fybj_yzjl_yxjc_yx();
                                yzjlyxjcyx.yhid = Czy.yhid;
                                yzjlyxjcyx.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                yzjlyxjcyx.yxid = yzjlyxjc.yxid;
                                yzjlyxjcyx.jzid = sj_fybjjzjl.jzid;
                                yzjlyxjcyx.yzid = sj_fybjyzjl.yzid;
                                yzjlyxjcyx.zt = 0;
                                yzjlyxjcyx.last_modified = DateTime.Now;
                            }
                            string yxlx = PacsImg.FileType;
                            string fileUrl = string.Empty;
                            // Turns the file into a stored path or URL by its type: base64 text,
                            // "二进制" text holding raw bytes, or an http address to download. Any
                            // other type leaves the path empty.
                            switch (PacsImg.FileType)
                            {
                                case "base64":
                                    fileUrl = JString.Base64toHttpUrl(res, PacsImg.File, yzjlyxjcyx.sjid, "PACS");
                                    break;
                                case "二进制":
                                    try
                                    {
                                        // ISO-8859-1 maps each character from U+0000 to U+00FF to
                                        // exactly one byte, so the text is turned back into the
                                        // raw bytes it carries.
                                        byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(PacsImg.File);
                                        MemoryStream memoryStream = new MemoryStream(bytes);
                                        string filePath = res.MapPath("/") + "Photo\\PACS\\";
                                        if (!Directory.Exists(filePath))
                                        {
                                            Directory.CreateDirectory(filePath);
                                        }
                                        // FileMode.Create overwrites an earlier file with the same
                                        // sjid, so the file name is always the image row's sjid
                                        // with a .png extension.
                                        FileStream fs = new FileStream(res.MapPath("/") + "Photo\\PACS\\" + yzjlyxjcyx.sjid + ".png", FileMode.Create);
                                        memoryStream.WriteTo(fs);
                                        memoryStream.Close();
                                        fs.Close();
                                        fileUrl = "Photo/PACS/" + yzjlyxjcyx.sjid + ".png";
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("PacsWriteSave", ex, Czy);
                                    }
                                    break;
                                case "http":
                                    if (!string.IsNullOrEmpty(PacsImg.File))
                                    {
                                        fileUrl = JGeneral.HttpDownLoad.DownloadPicture(res, PacsImg.File, "PACS", yzjlyxjcyx.sjid, 60000);
                                    }
                                    break;
                            }
                            yzjlyxjcyx.yxlx = yxlx;
                            yzjlyxjcyx.img = fileUrl;
                            // An image row is saved only when a path was produced. A failed
                            // conversion or download, or an empty http address, writes nothing for
                            // that image.
                            if (!string.IsNullOrEmpty(yzjlyxjcyx.img))
                            {
                                if (havePacsyx)
                                {
                                    yzjlyxjcyxSqlArray.Add(bSjfybjyzjlyxjcyx.AddSql(yzjlyxjcyx));
                                }
                                else
                                {
                                    yzjlyxjcyxSqlArray.Add(bSjfybjyzjlyxjcyx.UpdateSql(yzjlyxjcyx));
                                }
                            }
                        }
                        // Image SQL runs in its own transaction for this result, after the imaging
                        // sheet has been added or updated.
                        JDBGeneral.DbHelper.ExecuteSqlTran(yzjlyxjcyxSqlArray);
                        AppOpenIFS.OpenIFS.MessageInfoSend(sj_fybjjzjl, sj_fybjyzjl, "影像报告");
                        //回写状态
                        sj_his_writeback hisFy = bSjhiswriteback.GetModel(Czy.yhid, "PACS" + Pacs.RegisterId + Pacs.KeyValue + Pacs.AppNo);
                        if (hisFy == null)
                        {
                            hisFy = bSjhiswriteback.GetModel(Czy.yhid, "PACS" + Pacs.RegisterId + Pacs.KeyValue);
                        }
                        if (hisFy != null)
                        {
                            interfaceWriteRz(Czy.yhid, Czy.dwid, "PacsWriteSave", "PACS更新通知状态", JsonConvert.SerializeObject(hisFy));
                            hisFy.GetState = true;
                            hisFy.GetTime = DateTime.Now;
                            bSjhiswriteback.Update(hisFy);
                        }
                        // For screening results, the screening write-back record keyed by KeyValue
                        // is also marked as received. Its time is stored as text.
                        if (Pacs.AppDepartmentsName == "两癌筛查")
                        {
                            sj_lasc_writeback LascFy = bSjlascwriteback.GetModel(Czy.yhid, Pacs.KeyValue);
                            if (LascFy != null)
                            {
                                interfaceWriteRz(Czy.yhid, Czy.dwid, "[两癌]PacsWriteSave", "[两癌]Pacs更新通知状态", JsonConvert.SerializeObject(LascFy));
                                LascFy.GetStatus = true;
                                LascFy.GetTime = DateTime.Now.ToString();
                                bSjlascwriteback.Update(LascFy);
                            }
                        }
                    }
                    else
                    {
                        // With no matching visit, no imaging data is saved and the write-back
                        // record is flagged with zt = 1.
                        sj_his_writeback hisFy = bSjhiswriteback.GetModel(Czy.yhid, "PACS" + Pacs.RegisterId + Pacs.KeyValue + Pacs.AppNo);
                        if (hisFy == null)
                        {
                            hisFy = bSjhiswriteback.GetModel(Czy.yhid, "PACS" + Pacs.RegisterId + Pacs.KeyValue);
                        }
                        if (hisFy != null)
                        {
                            hisFy.zt = 1;
                            hisFy.last_modified = DateTime.Now;
                            bSjhiswriteback.Update(hisFy);
                        }
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("PacsWriteSave", ex, Czy);
                }
            }
            // Runs the queued order, sheet and image log statements for all results in one
            // transaction.
            JDBGeneral.DbHelper.ExecuteSqlTran(SqlArray);
        }
    }
}
