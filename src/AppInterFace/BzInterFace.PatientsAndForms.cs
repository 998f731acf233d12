/*
 * Exchanges patient, application-form and lab data between the database and outside systems. One
 * path takes visits from the last seven days that still have no ghid, asks a configured HTTP
 * endpoint for a matching patient and registration, and fills in the missing ids. Two lookup
 * methods answer with a JSON object holding statusCode, message and data. Barcode create and
 * delete load an io setting and send fields through httpSend, and errors go back to the caller.
 * The writeback path saves a form's visit, then in a background task writes LIS results as orders,
 * lab sheets and indicator rows, collecting audit-log SQL to run after the data changes.
 */
using AppOpenIFS;
using db;
using dbll;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        #region 风险颜色对应管理级别
        /// <summary>
        /// 根据风险颜色获取风险名称及管理级别
        /// </summary>
        /// <param name="color"></param>
        /// <param name="gljb"></param>
        /// <param name="gljbmc"></param>
        /// <returns></returns>
        private static string gwjbByColor(string color, out byte gljb, out string gljbmc)
        {
            // These defaults are what is returned for any color not matched below, including null
            // and differently cased values such as "Red", because the switch has no default
            // branch.
            gljb = 5;
            gljbmc = "乡镇级";
            string fxmc = "一般风险";
            // Matching is exact and case-sensitive. For example, "orange" gives gljb 4 and "县级",
            // the same level as "purple", while "yellow" gives the default level with only a
            // different fxmc.
            switch (color)
            {
                case "purple":
                    fxmc = "传染性疾病";
                    gljb = 4;
                    gljbmc = "县级";
                    break;
                case "red":
                    fxmc = "高风险";
                    gljb = 3;
                    gljbmc = "市级";
                    break;
                case "orange":
                    fxmc = "较高风险";
                    gljb = 4;
                    gljbmc = "县级";
                    break;
                case "yellow":
                    fxmc = "低风险";
                    gljb = 5;
                    gljbmc = "乡镇级";
                    break;
            }
            return fxmc;
        }
        #endregion

        #region 就诊人信息变更时使用接口
        /// <summary>
        /// 就诊人信息变更接口
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string BZ_IO_PatienInfoUpdate(HttpRequest res)
        {
            // The escaped copies are used only inside the SQL text. Czy below gets the raw request
            // values. If the request lacks yhid or dwid, the indexer returns null and ToString
            // throws here, before any task is created.
            string _yhid = EscapeSqlLiteral(res["yhid"].ToString());
            string _dwid = EscapeSqlLiteral(res["dwid"].ToString());

            loginCzy Czy = new loginCzy();
            Czy.yhid = res["yhid"]; ;
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";

            // The task is started and not awaited, so the caller gets the fixed reply at the end
            // whatever happens inside. Exceptions thrown outside the inner try, such as from the
            // query or ioSettingLoad, are not seen by the caller.
            Task task = new Task(() =>
            {
                // Selects active visit and profile rows (zt=0) for this unit and yhid whose ghid
                // is still null and whose jzrq falls in the last seven days, newest first. Run at
                // 10:00, it covers visits from 10:00 seven days earlier onward.
                JArray Carray = DbHelper.QueryArr("select jzjl.jzid,jbzl.ycfid,jbzl.kxxid,jbzl.xm,jbzl.sfz_hm,jzjl.jzksmc,jzjl.jzyyid,jzjl.jzyy,jzjl.yhid,jzjl.jzrq,jzjl.patientid,jzjl.ghid from " + DbHelper._FN + ".dbo.sj_fybj_jzjl jzjl inner join " + DbHelper._FN + ".dbo.sj_ycf_jbzl jbzl on jzjl.daid=jbzl.ycfid where jzjl.zt=0 and jbzl.zt=0 and jzjl.ghid is null and jzjl.jzyyid='" + _dwid + "' and jzjl.yhid='" + _yhid + "' and jzjl.jzrq>=DATEADD(DAY,-7,GETDATE()) order by jzjl.jzrq desc");
                dm_xtgl_iosetting iosetting = ioSettingLoad(Czy, "http", "HISPatien", "就诊病人接口");

                // The else branch runs both when the setting is missing and when no visits
                // matched, so both cases write the same "not configured" log entry.
                if (iosetting != null && Carray.Count > 0)
                {
                    // A setting whose iotype is not "http" falls through here with nothing sent
                    // and nothing logged.
                    if (iosetting.iotype == "http")
                    {
                        foreach (JObject item in Carray)
                        {
                            // A new dictionary is built for each visit. The names added from
                            // arrParame differ from these three keys, so Dictionary.Add does not
                            // hit a duplicate.
                            Dictionary<string, string> Parames = new Dictionary<string, string>();
                            Parames.Add("dwid", item["jzyyid"].ToString());
                            Parames.Add("dwmc", item["jzyy"].ToString());
                            Parames.Add("yhid", item["yhid"].ToString());
                            JArray arrParame = new JArray();

                            JObject jo = new JObject();
                            // Number is sent empty, so the remote match relies on the time window,
                            // department, name and ContactID below.
                            jo.Add("paramename", "Number");
                            jo.Add("paramevalue", "");
                            arrParame.Add(jo);

                            jo = new JObject();
                            jo.Add("paramename", "RegisterTime1");
                            // The search window starts at the visit time and ends one day later. A
                            // visit at 09:30 asks for registrations from 09:30 that day to 09:30
                            // the next day.
                            jo.Add("paramevalue", Convert.ToDateTime(item["jzrq"].ToString()).ToString("yyyy-MM-dd HH:mm:ss"));
                            arrParame.Add(jo);

                            jo = new JObject();
                            jo.Add("paramename", "RegisterTime2");
                            jo.Add("paramevalue", Convert.ToDateTime(item["jzrq"].ToString()).AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"));
                            arrParame.Add(jo);

                            jo = new JObject();
                            jo.Add("paramename", "DepartmentsName");
                            jo.Add("paramevalue", item["jzksmc"].ToString());
                            arrParame.Add(jo);

                            jo = new JObject();
                            jo.Add("paramename", "Name");
                            jo.Add("paramevalue", item["xm"].ToString());
                            arrParame.Add(jo);

                            jo = new JObject();
                            jo.Add("paramename", "ContactID");
                            jo.Add("paramevalue", item["sfz_hm"].ToString());
                            arrParame.Add(jo);

                            // Copies the name/value pairs into the request fields in the order
                            // they were built.
                            foreach (JObject obj in arrParame)
                            {
                                Parames.Add(obj["paramename"].ToString(), obj["paramevalue"].ToString());
                            }
                            // httpSend sits outside the try. If it throws, the exception leaves
                            // the loop and ends the task, and the remaining visits are not
                            // processed.
                            JObject resJson = httpSend(iosetting, Parames);
                            try
                            {
                                // A response with any other statusCode is skipped without logging.
                                if (resJson["statusCode"].ToString() == StatusCode._200)
                                {
                                    List<I_Patiens> Patiens = JsonConvert.DeserializeObject<List<I_Patiens>>(resJson["data"].ToString());
                                    // Only the first returned match is used. An empty list throws
                                    // here, and the catch logs it and the loop moves on to the
                                    // next visit.
                                    I_Patiens Patient = Patiens[0];
                                    string _ghid = Patient.RegisterId;
                                    string _patientid = Patient.PatientID;
                                    patientInfoUpdate(_patientid, _ghid, item["jzid"].ToString(), item["ycfid"].ToString(), item["kxxid"].ToString(), Czy);
                                }
                            }
                            catch (Exception ee)
                            {
                                // The catch is per visit, so one bad response does not stop the
                                // others from being matched.
                                bRzexcption.WriteExcption("BZ_IO_PatienInfoUpdate", ee, Czy);
                            }
                        }
                    }
                }
                else
                {
                    bRzexcption.WriteExcption("BZ_IO_PatienInfoUpdate", new Exception("就诊人信息变更接口尚未配置"), Czy);
                }

            });
            task.Start();

            // Returned as soon as the task is started, before any visit has been matched or
            // updated.
            return "就诊人匹配接口触发成功";
        }

        /// <summary>
        /// 就诊人信息更新
        /// </summary>
        /// <param name="PatientID"></param>
        /// <param name="RegisterId"></param>
        /// <param name="jzid"></param>
        /// <param name="ycfid"></param>
        /// <param name="kxxid"></param>
        /// <returns></returns>
        private static void patientInfoUpdate(string PatientID, string RegisterId, string jzid, string ycfid, string kxxid, loginCzy Czy)
        {
            try
            {
                // sqlList holds the data updates and ListRz the audit-log SQL. They run
                // separately, updates first.
                ArrayList sqlList = new ArrayList();
                ArrayList ListRz = new ArrayList();
                sj_fybj_jzjl jzjlModel = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                if (jzjlModel != null)
                {
                    bool update = false;

                    // The log entry is built before the model fields are changed below, and it is
                    // queued even if no field ends up changing.
                    ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjlModel, Czy, "edit", "自动匹配变更就诊ID"));

                    // Ids are only filled in, never overwritten. If patientid is empty and
                    // PatientID is "P1", it becomes "P1". If it already holds a value, that value
                    // is kept.
                    if (string.IsNullOrEmpty(jzjlModel.patientid) && !string.IsNullOrEmpty(PatientID))
                    {
                        jzjlModel.patientid = PatientID;
                        update = true;
                    }
                    if (string.IsNullOrEmpty(jzjlModel.ghid) && !string.IsNullOrEmpty(RegisterId))
                    {
                        jzjlModel.ghid = RegisterId;
                        update = true;
                    }
                    // An UPDATE is queued only if at least one of the two fields was filled.
                    if (update)
                    {
                        sqlList.Add(bSjfybjjzjl.UpdateSql(jzjlModel));
                    }
                }

                // Unlike the visit lookup, this record is also scoped by the operator's dwid.
                sj_fybj_kxx kxxModel = bSjfybjkxx.GetModel(Czy.yhid, kxxid, Czy.dwid);
                if (kxxModel != null)
                {
                    ListRz.Add(bRzsjfybjkxx.WrieteRzSql(kxxModel, Czy, "edit", "自动匹配变更就诊ID"));

                    // Only patientid is filled on this record. The registration id is not stored
                    // here.
                    if (string.IsNullOrEmpty(kxxModel.patientid) && !string.IsNullOrEmpty(PatientID))
                    {
                        kxxModel.patientid = PatientID;
                        sqlList.Add(bSjfybjkxx.UpdateSql(kxxModel));
                    }
                }

                // When neither record changed, the queued log entries are discarded as well, so
                // nothing at all is written.
                if (sqlList.Count > 0)
                {
                    // Both updates run in one transaction. The log entries are written only after
                    // it succeeds.
                    DbHelper.ExecuteSqlTran(sqlList);

                    if (ListRz.Count > 0)
                    {
                        // The log is written on its own task. A failure there is logged and does
                        // not undo the updates already committed.
                        Task task = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("patientInfoUpdate", ex, Czy);
                            }

                        });
                        task.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the calling loop goes on with the next
                // visit.
                bRzexcption.WriteExcption("patientInfoUpdate", ex, Czy);
            }
        }

        #endregion

        #region 医院围产保健系统接口
        /// <summary>
        /// 医院围产保健查询接口
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string BZ_IO_YYFX_YCFINFO(HttpRequest res)
        {
            string post;
            // The whole request body is read as JSON text. Disposing the reader also disposes the
            // request's input stream.
            using (StreamReader reader = new StreamReader(res.InputStream))
            {
                post = reader.ReadToEnd();
            }

            JObject JO = new JObject();
            JObject data = new JObject();

            try
            {
                // Malformed JSON, or a body without "value" (null then ToString), lands in the
                // catch and is answered with statusCode 400 and the exception message.
                Newtonsoft.Json.Linq.JObject jsonObject = Newtonsoft.Json.Linq.JObject.Parse(post);

                string IdNumber = EscapeSqlLiteral(jsonObject["value"].ToString());
                // The same value is tried against No, then IdNumber, then KeyValue, and the first
                // query that returns rows wins. A value that matches no No but does match an
                // IdNumber returns the IdNumber rows.
                JArray Carray = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ycf_yyfxinfo where No='" + IdNumber + "' order by CreatTime desc");
                if (Carray.Count == 0)
                {
                    Carray = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ycf_yyfxinfo where IdNumber='" + IdNumber + "' order by CreatTime desc");
                }
                if (Carray.Count == 0)
                {
                    Carray = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ycf_yyfxinfo where KeyValue='" + IdNumber + "' order by CreatTime desc");
                }
                if (Carray.Count > 0)
                {
                    // Only the first row is taken. Because of the ordering, that is the one with
                    // the newest CreatTime.
                    foreach (JObject item in Carray)
                    {
                        data = item;
                        break;
                    }
                    JO.Add("statusCode", StatusCode._200);
                    JO.Add("message", "孕产妇的围产保健信息获取成功");
                }
                else
                {
                    JO.Add("statusCode", StatusCode._400);
                    JO.Add("message", "未找到孕产妇的围产保健信息");
                }
            }
            catch (Exception ex)
            {
                JO.Add("statusCode", StatusCode._400);
                JO.Add("message", ex.Message);
            }
            // data is attached on every path. It stays an empty object when nothing was found or
            // parsing failed.
            JO.Add("data", data);
            return Newtonsoft.Json.JsonConvert.SerializeObject(JO);
        }

        /// <summary>
        /// 医院围产保健申请单查询
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string BZ_IO_FYBJSQD(HttpRequest res)
        {
            JObject JO = new JObject();
            JObject data = new JObject();
            try
            {
                // A missing yhid or AppNo gives null from the indexer, so ToString throws and the
                // request is answered with 400.
                string yhid = res["yhid"].ToString();
                string sqdh = res["AppNo"].ToString();
                sj_fybj_sqd sqdModel = bSjfybjsqd.GetModel(yhid, sqdh);
                if (sqdModel != null)
                {
                    data.Add("No", sqdModel.sqdh);
                    data.Add("Title", sqdModel.sqdmc);
                    data.Add("DepartmentName", sqdModel.ksmc);
                    data.Add("Date", sqdModel.sqrq.ToString("yyyy-MM-dd"));
                    data.Add("Type", sqdModel.sqdlx);
                    data.Add("Doctor", sqdModel.sqr);
                    // ccyl and csnldw are needed only to satisfy the out parameters. Only age is
                    // returned.
                    string age;
                    int ccyl;
                    string csnldw;
                    sj_fybj_grxx grxxModel = bSjfybjgrxx.GetModel(sqdModel.yhid, sqdModel.grid);
                    // The person is looked up first in grxx and then in grxx_ar, and Sex is fixed
                    // by which table matched: "女" for the first, "男" for the second. If neither
                    // matches, Name, BirthDate, Age and Sex are left out of data.
                    if (grxxModel != null)
                    {
                        // Age is computed at the form date sqrq, not at the time of the request.
                        JString.GetYzNlYl("nl", grxxModel.csrq, sqdModel.sqrq, out age, out ccyl, out csnldw);
                        data.Add("Name", grxxModel.xm);
                        data.Add("BirthDate", grxxModel.csrq.ToString("yyyy-MM-dd"));
                        data.Add("Age", age);
                        data.Add("Sex", "女");
                    }
                    else
                    {
                        sj_fybj_grxx_ar ar_grxxModel = bSjfybjgrxxar.GetModel(sqdModel.yhid, sqdModel.grid);
                        if (ar_grxxModel != null)
                        {
                            JString.GetYzNlYl("nl", ar_grxxModel.csrq, sqdModel.sqrq, out age, out ccyl, out csnldw);
                            data.Add("Name", ar_grxxModel.xm);
                            data.Add("BirthDate", ar_grxxModel.csrq.ToString("yyyy-MM-dd"));
                            data.Add("Age", age);
                            data.Add("Sex", "男");
                        }
                    }

                    // Lists the form's items through the view, joined on sqddm as sqdid, and
                    // renames the columns to itemName and DepartMent for the caller.
                    JArray CArray = DbHelper.QueryArr("select yzmc as itemName,zxksmc as DepartMent from " + DbHelper._DM + ".dbo.vw_xtgl_fybj_sqdmx where dwid='" + sqdModel.dwid + "' and yhid='" + sqdModel.yhid + "' and sqdid='" + sqdModel.sqddm + "'");
                    data.Add("Items", CArray);
                    JO.Add("statusCode", StatusCode._200);
                    JO.Add("message", "申请单信息获取成功");
                }
                else
                {
                    // JO is replaced so that the reply carries only the failure status and
                    // message.
                    JO = new JObject();
                    JO.Add("statusCode", StatusCode._400);
                    JO.Add("message", "未找到申请单信息");
                }
            }
            catch (Exception ex)
            {
                // JO is rebuilt so no earlier status remains, but data is not reset. Fields added
                // before the failure are still returned alongside the 400.
                JO = new JObject();
                JO.Add("statusCode", StatusCode._400);
                JO.Add("message", ex.Message);
            }

            JO.Add("data", data);
            return Newtonsoft.Json.JsonConvert.SerializeObject(JO);
        }
        #endregion

        #region 生成条码
        /// <summary>
        /// 生成条码
        /// </summary>
        /// <param name="Czy"></param>
        public static void BZ_IO_BARCODECREATE(loginCzy Czy, string mkid, string ksid, string daid, string xb, string otherKey, string sqdh, string sqdmc, string sqddm, string sqrq)
        {
            try
            {
                JObject jo = new JObject();
                //加载接口信息
                dm_xtgl_iosetting iosetting = ioSettingLoad(Czy, "http", "LISBARCODE", "LIS条码创建接口");
                // Without a LISBARCODE setting this throws, and the catch passes the error on to
                // the caller.
                if (iosetting != null)
                {
                    Dictionary<string, string> Param = new Dictionary<string, string>();
                    Param.Add("dwid", Czy.dwid);
                    Param.Add("dwmc", Czy.dwmc);
                    Param.Add("yhid", Czy.yhid);
                    Param.Add("sqdh", sqdh);
                    Param.Add("sqdmc", sqdmc);
                    Param.Add("sqddm", sqddm);
                    Param.Add("sqrq", sqrq);
                    // This overload sends no items. The overload below sends them serialized as
                    // JSON.
                    Param.Add("items", "");
                    //获取人员信息-根据档案ID 科室ID 档案ID 性别
                    JArray personInfoArray = DbHelper.QueryArr("exec " + DbHelper._FN + ".dbo.proc_fybj_free_personInfo '" + EscapeSqlLiteral(mkid) + "','" + EscapeSqlLiteral(ksid) + "','" + EscapeSqlLiteral(daid) + "','" + EscapeSqlLiteral(xb) + "','" + EscapeSqlLiteral(otherKey) + "'");
                    if (personInfoArray.Count > 0)
                    {
                        // Only the first row returned by the procedure is used, because of the
                        // break below.
                        foreach (JObject item in personInfoArray)
                        {
                            Param.Add("xm", item["xm"].ToString());
                            Param.Add("xb", item["xb"].ToString());
                            Param.Add("nl", item["nl"].ToString());
                            Param.Add("nldw", item["nldw"].ToString());
                            Param.Add("jtzz_dqfhmc", item["jtzz_dqfhmc"].ToString());
                            Param.Add("hyzt", item["hyzt"].ToString());
                            // ksid falls back to "0" when the column is empty, and also when it is
                            // absent, because item["ksid"] is then null and ToString throws into
                            // the catch.
                            try { Param.Add("ksid", string.IsNullOrEmpty(item["ksid"].ToString()) ? "0" : item["ksid"].ToString()); } catch (Exception) { Param.Add("ksid", "0"); }
                            try { Param.Add("ysid", string.IsNullOrEmpty(item["ysid"].ToString()) ? "0" : item["ysid"].ToString()); } catch (Exception) { Param.Add("ysid", "0"); }
                            break;
                        }
                        // The service's reply is not read, so a rejected request is not reported
                        // to the caller.
                        httpSend(iosetting, Param);
                    }
                    else
                    {
                        // Raised when the procedure returns no rows, and passed on to the caller.
                        throw new Exception("未找到对应档案信息");
                    }
                }
                else
                {
                    throw new Exception("未找到配置的接口信息");
                }
            }
            catch (Exception ex)
            {
                // Every failure in this method, including the two thrown above, reaches the
                // caller.
                throw ex;
            }
        }
        /// <summary>
        /// 生成条码
        /// </summary>
        /// <param name="Czy"></param>
        public static void BZ_IO_BARCODECREATE(loginCzy Czy, string mkid, string ksid, string daid, string xb, string otherKey, string sqdh, string sqdmc, string sqddm, string sqrq, JArray items)
        {
            try
            {
                JObject jo = new JObject();
                //加载接口信息
                dm_xtgl_iosetting iosetting = ioSettingLoad(Czy, "http", "LISBARCODE", "LIS条码创建接口");
                if (iosetting != null)
                {
                    Dictionary<string, string> Param = new Dictionary<string, string>();
                    Param.Add("dwid", Czy.dwid);
                    Param.Add("dwmc", Czy.dwmc);
                    Param.Add("yhid", Czy.yhid);
                    Param.Add("sqdh", sqdh);
                    Param.Add("sqdmc", sqdmc);
                    Param.Add("sqddm", sqddm);
                    Param.Add("sqrq", sqrq);
                    // The items array is sent as JSON text. A null array becomes the string
                    // "null".
                    Param.Add("items", JsonConvert.SerializeObject(items));
                    //获取人员信息-根据档案ID 科室ID 档案ID 性别
                    JArray personInfoArray = DbHelper.QueryArr("exec " + DbHelper._FN + ".dbo.proc_fybj_free_personInfo '" + EscapeSqlLiteral(mkid) + "','" + EscapeSqlLiteral(ksid) + "','" + EscapeSqlLiteral(daid) + "','" + EscapeSqlLiteral(xb) + "','" + EscapeSqlLiteral(otherKey) + "'");
                    if (personInfoArray.Count > 0)
                    {
                        foreach (JObject item in personInfoArray)
                        {
                            Param.Add("xm", item["xm"].ToString());
                            Param.Add("xb", item["xb"].ToString());
                            Param.Add("nl", item["nl"].ToString());
                            Param.Add("nldw", item["nldw"].ToString());
                            Param.Add("jtzz_dqfhmc", item["jtzz_dqfhmc"].ToString());
                            Param.Add("hyzt", item["hyzt"].ToString());
                            try { Param.Add("ksid", string.IsNullOrEmpty(item["ksid"].ToString()) ? "0" : item["ksid"].ToString()); } catch (Exception) { Param.Add("ksid", "0"); }
                            try { Param.Add("ysid", string.IsNullOrEmpty(item["ysid"].ToString()) ? "0" : item["ysid"].ToString()); } catch (Exception) { Param.Add("ysid", "0"); }
                            // As in the overload above, only the first person row is sent.
                            break;
                        }
                        httpSend(iosetting, Param);
                    }
                    else
                    {
                        throw new Exception("未找到对应档案信息");
                    }
                }
                else
                {
                    throw new Exception("未找到配置的接口信息");
                }
            }
            catch (Exception ex)
            {
                // Failures, including missing setting or person, are passed on to the caller.
                throw ex;
            }
        }

        #endregion

        #region 删除接口
        /// <summary>
        /// Sends a request to delete the barcode stored on form sqdh through the LISBARDELETE
        /// setting, and returns the service's message on a 200 reply. A missing setting, a missing
        /// form or any other status throws to the caller.
        /// </summary>
        public static string BZ_IO_BARCODEDELETE(loginCzy Czy, string sqdh)
        {
            try
            {
                dm_xtgl_iosetting iosetting = ioSettingLoad(Czy, "http", "LISBARDELETE", "LIS条码删除");
                if (iosetting != null)
                {
                    sj_fybj_sqd sqdModel = bSjfybjsqd.GetModel(Czy.yhid, sqdh);
                    if (sqdModel != null)
                    {
                        Dictionary<string, string> Param = new Dictionary<string, string>();
                        Param.Add("dwid", Czy.dwid);
                        Param.Add("dwmc", Czy.dwmc);
                        Param.Add("yhid", Czy.yhid);
                        // patientId and both standby fields are sent empty, so the barcode alone
                        // identifies the sample.
                        Param.Add("patientId", "");
                        Param.Add("barcode", sqdModel.barcode);
                        Param.Add("vStandbyOne", "");
                        Param.Add("vStandbyTwo", "");
                        JObject jo = httpSend(iosetting, Param);
                        // A reply without statusCode makes ToString throw, and that error also
                        // reaches the caller.
                        if (jo["statusCode"].ToString() == StatusCode._200)
                        {
                            return jo["message"].ToString();
                        }
                        else
                        {
                            throw new Exception("接口返回错误信息:" + jo["message"].ToString());
                        }
                    }
                    else
                    {
                        throw new Exception("未找到对应的申请单信息");
                    }
                }
                else
                {
                    throw new Exception("未找到配置的接口信息");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region 回写接口
        /// <summary>
        /// 自由创建一些数据信息
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string BZ_IO_FREEDATAWRITEBACK(HttpRequest res)
        {
            //1.申请单写入
            sj_fybj_sqd sqd = JsonConvert.DeserializeObject<sj_fybj_sqd>(res["ObjSqd"]);
            // The ObjSqd deserialization above runs outside the try, so a missing or malformed
            // form reaches the caller instead of the log. The operator fields below come from the
            // form, with "IFS" as the operator.
            loginCzy Czy = new loginCzy();
            Czy.yhid = sqd.yhid;
            Czy.dwid = sqd.dwid;
            Czy.czyid = "IFS";
            Czy.xm = "IFS";
            try
            {
                bool jzjlisadd_new = false;
                //1）申请单写入前,如果没有生成就诊信息,自动生成一个默认的.将旧的申请单单独处理增加一个就诊记录
                sj_fybj_jzjl _jzjl = bSjfybjsqd.jzjlCreate(sqd, res["PatientId"], res["RegisterId"], out jzjlisadd_new);
                // jzjlCreate returns a visit for the form and sets the flag only when it built a
                // new one, which is then inserted before any results refer to its jzid.
                if (jzjlisadd_new)
                {
                    bSjfybjjzjl.Add(_jzjl);
                }
                //2)写入LIS结果
                List<I_Lis> LisArray = JsonConvert.DeserializeObject<List<I_Lis>>(res["LisData"]);
                // LIS results are saved on an unawaited task, so the reply is the same whether or
                // not they save. The LisData deserialization just above runs inside the try, so a
                // bad payload is logged and no task starts.
                Task task = new Task(() =>
                {
                    LisWriteSave(Czy, LisArray, _jzjl, sqd);
                });
                task.Start();
            }
            catch (Exception ee)
            {
                // Failures before the task starts are logged, and the same completion text is
                // still returned.
                bRzexcption.WriteExcption("BZ_IO_FREEDATAWRITEBACK", ee, Czy);
            }
            return "回写接口触发完成";
        }

        /// <summary>
        /// 保存lis数据
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="LisArray"></param>
        /// <param name="_jzjl"></param>
        /// <param name="sqd"></param>
        private static void LisWriteSave(loginCzy Czy, List<I_Lis> LisArray, sj_fybj_jzjl _jzjl, sj_fybj_sqd sqd)
        {
            // mxsl numbers newly created orders. It feeds both the generated yzdh and xh, and it
            // grows only when an order is created.
            int mxsl = 1;
            // The base number is today's date as yyMMdd followed by "00", so the first generated
            // number ends in 01. Its largest possible value, 99123100, fits in an int.
            int YZDH = Convert.ToInt32(DateTime.Now.ToString("yyMMdd") + "00");
            // If numbers with today's prefix already exist, new ones continue after the largest.
            // If the largest is the prefix plus 07, the first new order gets the prefix plus 08.
            // This runs outside the per-item try, so a failure here stops the whole save.
            object onmax = DbHelper.GetSingle("select MAX(CONVERT(bigint,yzdh)) as num from " + DbHelper._FN + ".dbo.sj_fybj_yzjl where yzdh like '" + DateTime.Now.ToString("yyMMdd") + "%'");
            if (onmax != null)
            {
                YZDH = Convert.ToInt32(onmax);
            }
            // Log SQL from every item is collected and run once, after all items are processed.
            ArrayList sqlListrz = new ArrayList();
            // The list holds only the one visit, which is later passed to otheTrigger.
            List<sj_fybj_jzjl> otherIds = new List<sj_fybj_jzjl>();
            otherIds.Add(_jzjl);
            foreach (I_Lis lisModel in LisArray)
            {
                // Each LIS item has its own try. A failure is logged and the next item goes on,
                // and the rows already written for the failed item stay in place.
                try
                {
                    string sqddyb = sqd.dyb;
                    string sqddybid = sqd.dybid;
                    string sqdda = sqd.daid;
                    //保存医嘱
                    sj_fybj_yzjl yzModel = new sj_fybj_yzjl();
                    // An existing order is reused when the visit, the unit and the item name
                    // match, taking the most recently modified one. So two LIS items with the same
                    // InspectionItems share one order.
                    List<sj_fybj_yzjl> yzList = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and jzid='" + EscapeSqlLiteral(_jzjl.jzid) + "' and yzmc='" + EscapeSqlLiteral(lisModel.InspectionItems) + "' order by last_modified desc");
                    if (yzList.Count > 0)
                    {
                        yzModel = yzList[0];
                    }
                    else
                    {
                        yzModel.yhid = Czy.yhid;
                        // yzid is the LIS KeyValue. The lab-sheet lookup and the form-line lookup
                        // further down use the same key.
                        yzModel.yzid = lisModel.KeyValue;
                        yzModel.yzmc = lisModel.InspectionItems;
                        yzModel.yzfl = "化验";
                        yzModel.sjid = Guid.NewGuid().ToString("N");
                        yzModel.jzid = _jzjl.jzid;
                        //医嘱单号,lis端传入医嘱单号的要采用医嘱单号,不要用LIS传入的
                        if (string.IsNullOrEmpty(lisModel.AppNo))
                        {
                            // With no AppNo, the number is the base plus the running count. With a
                            // base of prefix+07 and mxsl 2, it is prefix+09.
                            yzModel.yzdh = (YZDH + mxsl).ToString();
                        }
                        else
                        {
                            yzModel.yzdh = lisModel.AppNo;
                        }
                        yzModel.sl = 1;
                        yzModel.free = false;
                        yzModel.xh = mxsl;
                        yzModel.process = "已完成";
                        yzModel.zt = 0;
                        yzModel.lrr = Czy.xm;
                        yzModel.lrrid = Czy.ryid;
                        yzModel.lrsj = DateTime.Now;
                        yzModel.dwid = Czy.dwid;
                        yzModel.dy = false;
                        yzModel.last_modified = DateTime.Now;
                        //生成日志
                        bSjfybjyzjl.Add(yzModel);
                        sqlListrz.Add(bRzsjfybjyzjl.WrieteRzSql(yzModel, Czy, "add", "数据采集生成医嘱信息"));
                        mxsl++;
                    }
                    //化验单
                    bool NewAdd = true;
                    sj_fybj_yzjl_hyjc hyModel = new sj_fybj_yzjl_hyjc();
                    // At most one lab sheet per order, visit, yhid and unit is expected. When one
                    // exists, it is updated instead of adding a second one.
                    List<sj_fybj_yzjl_hyjc> hyList = bSjfybjyzjlhyjc.GetModelFilter(Czy.yhid, " and yzid='" + EscapeSqlLiteral(yzModel.yzid) + "' and jzid='" + EscapeSqlLiteral(_jzjl.jzid) + "' and yhid='" + EscapeSqlLiteral(Czy.yhid) + "' and dwid='" + EscapeSqlLiteral(Czy.dwid) + "'");
                    if (hyList.Count > 0)
                    {
                        //已经生成过不需要再生成
                        hyModel = hyList[0];
                        NewAdd = false;

                        // Only an existing sheet gets a log entry here. A newly created sheet is
                        // not logged in this step.
                        sqlListrz.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(hyModel, Czy, "edit", "化验数据采集,化验单更新"));
                    }
                    else
                    {
                        hyModel.yhid = Czy.yhid;
                        hyModel.hyid = Guid.NewGuid().ToString("N");
                        hyModel.yzid = yzModel.yzid;
                        hyModel.jzid = yzModel.jzid;
                        hyModel.dwid = Czy.dwid;
                        hyModel.zt = 0;
                        hyModel.last_modified = DateTime.Now;
                    }
                    // These fields are overwritten from the LIS data on both new and existing
                    // sheets.
                    hyModel.jglx = "采集";
                    hyModel.zxys = lisModel.Executor;
                    // The executor's name is resolved to a staff ryid within the unit, taking the
                    // first match. With no match, the name itself is stored as the id. The
                    // reviewer below is handled the same way.
                    List<dm_xtgl_dw_rydm> rydmModes = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(lisModel.Executor) + "'");
                    if (rydmModes.Count > 0)
                    {
                        hyModel.zxysid = rydmModes[0].ryid;
                    }
                    else
                    {
                        hyModel.zxysid = lisModel.Executor;
                    }
                    hyModel.zxsj = lisModel.executionTime;
                    hyModel.shys = lisModel.Reviewer;
                    rydmModes = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(lisModel.Reviewer) + "'");
                    if (rydmModes.Count > 0)
                    {
                        hyModel.shysid = rydmModes[0].ryid;
                    }
                    else
                    {
                        hyModel.shysid = lisModel.Reviewer;
                    }
                    hyModel.shsj = lisModel.ReviewerTime;
                    hyModel.yqmc = lisModel.InstrumentName;
                    hyModel.last_modified = DateTime.Now;
                    // The result stays "未见异常" unless some indicator is marked ↑ or ↓. Indicators
                    // with pj "", "↑" and "↓" give "异常".
                    string hyjg = "未见异常";
                    ArrayList mxsqlList = new ArrayList();
                    foreach (ObjLisMx hyjgmxModel in lisModel.LisMx)
                    {
                        bool mxNewAdd = true;
                        sj_fybj_yzjl_hyjc_mx mxModel = new sj_fybj_yzjl_hyjc_mx();
                        // An indicator row is matched by sheet, visit, order and xmmc equal to the
                        // LIS IndicatorName. A match is updated and logged, and otherwise a new
                        // row is added.
                        List<sj_fybj_yzjl_hyjc_mx> mxList = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and hyid='" + EscapeSqlLiteral(hyModel.hyid) + "' and jzid='" + EscapeSqlLiteral(_jzjl.jzid) + "' and yzid='" + EscapeSqlLiteral(yzModel.yzid) + "' and xmmc='" + EscapeSqlLiteral(hyjgmxModel.IndicatorName) + "'");
                        if (mxList.Count > 0)
                        {
                            mxModel = mxList[0];
                            //日志
                            sqlListrz.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(mxModel, Czy, "edit", "化验指标更新"));
                            mxNewAdd = false;
                        }
                        else
                        {
                            mxModel.yhid = hyModel.yhid;
                            mxModel.sjid = Guid.NewGuid().ToString("N");
                            mxModel.hyid = hyModel.hyid;
                            mxModel.jzid = hyModel.jzid;
                            mxModel.yzid = hyModel.yzid;
                            mxModel.zt = 0;
                            mxModel.dwid = Czy.dwid;
                        }
                        // The LIS indicator is mapped to a configured item by instrument, name and
                        // code. Without a mapping, the raw name and code are stored.
                        dm_xtgl_hyjcxm jcxmModel = bDmxtgljczbys.GetLisBzMode(hyModel.yhid, hyModel.dwid, "化验", lisModel.InstrumentName, hyjgmxModel.IndicatorName, hyjgmxModel.IndicatorCode);
                        if (jcxmModel != null)
                        {
                            mxModel.xmmc = jcxmModel.mc;
                            mxModel.ywsx = jcxmModel.ywsx;
                        }
                        else
                        {
                            mxModel.xmmc = hyjgmxModel.IndicatorName;
                            mxModel.ywsx = hyjgmxModel.IndicatorCode;
                        }
                        mxModel.jg = hyjgmxModel.Result;
                        mxModel.pj = hyjgmxModel.Evaluate;
                        mxModel.ckbz = hyjgmxModel.Standard;
                        mxModel.xh = hyjgmxModel.No;
                        mxModel.last_modified = DateTime.Now;
                        // The INSERT and UPDATE statements are only collected here and run
                        // together after the sheet is saved.
                        if (mxNewAdd)
                        {
                            mxsqlList.Add(bSjfybjyzjlhyjcmx.AddSql(mxModel));
                        }
                        else
                        {
                            mxsqlList.Add(bSjfybjyzjlhyjcmx.UpdateSql(mxModel));
                        }
                        if ((mxModel.pj == "↑" || mxModel.pj == "↓") && hyjg == "未见异常")
                        {
                            hyjg = "异常";
                        }
                    }
                    // The sheet, with its overall result, is written before its indicator rows.
                    // The rows for this item then run in one transaction.
                    hyModel.hyjg = hyjg;
                    if (NewAdd)
                    {
                        bSjfybjyzjlhyjc.Add(hyModel);
                    }
                    else
                    {
                        bSjfybjyzjlhyjc.Update(hyModel);
                    }
                    DbHelper.ExecuteSqlTran(mxsqlList);

                    //修改申请单状态
                    sj_fybj_sqdmx sqdmxModel = bSjfybjsqdmx.GetModel(Czy.yhid, sqd.sqdh, lisModel.KeyValue);
                    if (sqdmxModel != null)
                    {
                        sqdmxModel.finish = true;
                        sqdmxModel.finish_time = System.DateTime.Now;
                        bSjfybjsqdmx.Update(sqdmxModel);
                    }
                    //发送检查报告消息
                    try
                    {
                        // A failure while sending the report message is ignored, so it does not
                        // count as a failed item.
                        OpenIFS.MessageInfoSend(_jzjl, yzModel, "检查报告");
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // The item's error is logged under this method name, and the loop goes on with
                    // the next item.
                    bRzexcption.WriteExcption("LisWriteSave", ex, Czy);
                }
            }
            // Log entries are written even for items that failed after adding an entry. If this
            // transaction throws, otheTrigger is not called and the error leaves the unawaited
            // task.
            DbHelper.ExecuteSqlTran(sqlListrz);
            if (otherIds.Count > 0)
            {
                // Runs once, after all items, with the single visit collected above.
                otheTrigger(Czy, otherIds);
            }
        }
        #endregion

    }

}
