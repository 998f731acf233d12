/*
 * Handles prescription data sent in by the hospital system and calls out to configured HTTP
 * endpoints for patients, departments, doctors, prices and mini program messages. It also serves
 * lookups and writes for high-risk factor sheets. For each prescription that matches an existing
 * visit, PreWriteSave reuses or creates an order record, upserts a prescription header, and
 * upserts one detail row per medicine; otherwise it flags the matching writeback record. Outbound
 * calls load a per-unit IO setting (ioSettingLoad) and pass it to httpSend, which adds the
 * setting's fields to the caller's form dictionary and posts it. httpSend returns the parsed reply
 * or an object with a failure statusCode. Values spliced into SQL filter text go through
 * EscapeSqlLiteral, and log writes in interfaceWriteRz and otherInterfaceTrigger run on started
 * tasks that the caller does not wait for.
 */
using JDBGeneral;
using JGeneral;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppOpenIFS;
using eroStandComm;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        #region 处方接收回写

        /// <summary>
        /// Each prescription is handled inside its own try block, so an exception is logged and the
        /// loop moves on to the next one. Audit-log SQL is gathered across the whole batch in
        /// sqlArray. Order, header and writeback rows are written directly as each prescription is
        /// processed, and detail rows are committed per prescription.
        /// </summary>
        private static void PreWriteSave(HttpRequest res, db.loginCzy Czy, List<db.I_Pre> PreArray)
        {
            // Sequence number for orders created in this call. It starts at 1 and advances only
            // when a new order is added. Example: of three prescriptions, if the second already
            // has an order, the first and third get xh 1 and 2.
            int xh = 1;
            // This list is executed only once, at the end of the method. Log statements queued for
            // a prescription before it threw are therefore still committed with the rest.
            ArrayList sqlArray = new ArrayList();
            foreach (db.I_Pre Pre in PreArray)
            {
                try
                {
                    // The visit lookup matches on patient id, register id and number, with the
                    // three remaining filters left empty. A null result sends the prescription to
                    // the writeback-flag branch instead.
                    db.sj_fybj_jzjl jzjl = dbll.bSjfybjjzjl.jzjlSearch(Czy, Pre.PatientID, Pre.RegisterId, Pre.Number, string.Empty, string.Empty, string.Empty);
                    if (jzjl != null)
                    {
                        //解析传入处方单信息
                        db.sj_fybj_yzjl yzjl = new db.sj_fybj_yzjl();
                        // An existing order is recognised by its name, which is the "处方单" prefix
                        // followed by the prescription number, within this unit and visit. Rows
                        // are sorted by newest last_modified, so the most recently modified match
                        // is the one reused.
                        List<db.sj_fybj_yzjl> yzjlList = dbll.bSjfybjyzjl.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and jzid='" + jzjl.jzid + "' and yzmc='处方单" + EscapeSqlLiteral(Pre.PreNo) + "' order by last_modified desc");
                        if (yzjlList.Count > 0)
                        {
                            yzjl = yzjlList[0];
                        }
                        else
                        {
                            yzjl.yhid = Czy.yhid;
                            // The order id is taken from Pre.KeyValue, so the header lookup below
                            // and the writeback key at the end both depend on KeyValue.
                            yzjl.yzid = Pre.KeyValue;
                            yzjl.yzmc = "处方单" + Pre.PreNo;
                            yzjl.yzfl = "处方";
                            yzjl.sjid = JImportData.GetTableid(Czy.dwid);
                            yzjl.jzid = jzjl.jzid;
                            yzjl.yzdh = Pre.PreNo;
                            yzjl.sl = 1;
                            yzjl.free = false;
                            yzjl.xh = xh;
                            yzjl.process = "已完成";
                            yzjl.zt = 0;
                            yzjl.lrr = Czy.xm;
                            yzjl.lrrid = Czy.ryid;
                            yzjl.lrsj = DateTime.Now;
                            yzjl.dwid = Czy.dwid;
                            yzjl.dy = false;
                            yzjl.last_modified = DateTime.Now;
                            // The order is inserted immediately and its add-log SQL is deferred to
                            // sqlArray, so the header lookup that follows can already see this
                            // order.
                            dbll.bSjfybjyzjl.Add(yzjl);
                            sqlArray.Add(dbll.bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, dbenum.EnumWriteRzType.add.ToString(), "数据采集生成医嘱信息"));
                            xh++;
                        }
                        // Tracks whether the header was found. It decides between Add and Update
                        // once all header fields are set.
                        bool isadd = true;
                        //新建处方单主表信息
                        db.sj_fybj_yzjl_cfd cfdInfo = new db.sj_fybj_yzjl_cfd();
                        // The header is keyed by order id plus visit, user and unit, and the first
                        // match is reused.
                        List<db.sj_fybj_yzjl_cfd> cfdList = dbll.bSjfybjyzjlcfd.GetModelFilter(Czy.yhid, " and yzid='" + EscapeSqlLiteral(yzjl.yzid) + "' and jzid='" + jzjl.jzid + "' and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "'");
                        if (cfdList.Count > 0)
                        {
                            cfdInfo = cfdList[0];
                            isadd = false;
                            // The edit-log entry is queued before the fields below are overwritten
                            // with the incoming values.
                            sqlArray.Add(dbll.bRzsjfybjyzjlcfd.WrieteRzSql(cfdInfo, Czy, dbenum.EnumWriteRzType.edit.ToString(), "处方数据采集,影像单更新"));
                        }
                        else
                        {
                            cfdInfo.yhid = Czy.yhid;
                            cfdInfo.cfid = JImportData.GetTableid(Czy.dwid);
                            cfdInfo.yzid = yzjl.yzid;
                            cfdInfo.jzid = yzjl.jzid;
                            cfdInfo.dwid = Czy.dwid;
                            cfdInfo.zt = 0;
                            cfdInfo.last_modified = DateTime.Now;
                        }
                        // These fields are set for both new and existing headers, so pushing the
                        // same prescription again refreshes them from the latest data.
                        cfdInfo.cfdh = Pre.PreNo;
                        cfdInfo.cfksid = jzjl.jzksid;
                        cfdInfo.cfksmc = jzjl.jzksmc;
                        cfdInfo.cfsj = Pre.PreTime;
                        cfdInfo.cfys = Pre.PreDoctor;
                        // The doctor's name is resolved to a staff id within the unit. When no
                        // staff member has that name, the name itself is stored as the id.
                        // Example: PreDoctor "X" with no match gives cfysid "X". The dispenser and
                        // reviewer below follow the same pattern.
                        List<db.dm_xtgl_dw_rydm> rylist = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(Pre.PreDoctor) + "'");
                        if (rylist.Count > 0)
                        {
                            cfdInfo.cfysid = rylist[0].ryid;
                        }
                        else
                        {
                            cfdInfo.cfysid = Pre.PreDoctor;
                        }
                        // A blank complaint or diagnosis falls back to the text already on the
                        // visit record.
                        cfdInfo.zs = string.IsNullOrEmpty(Pre.ChiefComplaint) ? jzjl.zssm : Pre.ChiefComplaint;
                        cfdInfo.zd = string.IsNullOrEmpty(Pre.Diagnosis) ? jzjl.zdjl : Pre.Diagnosis;
                        cfdInfo.fyys = Pre.DispensingPerson;
                        rylist = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(Pre.DispensingPerson) + "'");
                        if (rylist.Count > 0)
                        {
                            cfdInfo.fyysid = rylist[0].ryid;
                        }
                        else
                        {
                            cfdInfo.fyysid = Pre.DispensingPerson;
                        }
                        cfdInfo.shys = Pre.Reviewer;
                        rylist = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(Pre.Reviewer) + "'");
                        if (rylist.Count > 0)
                        {
                            cfdInfo.shysid = rylist[0].ryid;
                        }
                        else
                        {
                            cfdInfo.shysid = Pre.Reviewer;
                        }
                        cfdInfo.bzsm = Pre.Supplement;
                        cfdInfo.last_modified = DateTime.Now;
                        //1.更新信息
                        if (isadd)
                        {
                            dbll.bSjfybjyzjlcfd.Add(cfdInfo);
                        }
                        else
                        {
                            dbll.bSjfybjyzjlcfd.Update(cfdInfo);
                        }
                        //更新药品信息
                        ArrayList mxSqlArray = new ArrayList();
                        foreach (db.ObjPreMx p in Pre.PreMx)
                        {
                            bool isaddmx = true;
                            db.sj_fybj_yzjl_cfd_mx mxInfo = new db.sj_fybj_yzjl_cfd_mx();
                            // A detail row is matched by header, visit, order and medicine name.
                            // The lookup sees only committed rows, and rows queued earlier in this
                            // loop are not committed yet. A name repeated within one push is
                            // therefore not found and is queued as a second insert.
                            List<db.sj_fybj_yzjl_cfd_mx> mxList = dbll.bSjfybjyzjlcfdmx.GetModelFilter(Czy.yhid, " and cfid='" + cfdInfo.cfid + "' and jzid='" + jzjl.jzid + "' and yzid='" + EscapeSqlLiteral(yzjl.yzid) + "' and ypmc='" + EscapeSqlLiteral(p.MedicineName) + "'");
                            if (mxList.Count > 0)
                            {
                                mxInfo = mxList[0];
                                sqlArray.Add(dbll.bRzsjfybjyzjlcfdmx.WrieteRzSql(mxInfo, Czy, dbenum.EnumWriteRzType.edit.ToString(), "药品更新"));
                                isaddmx = false;
                            }
                            else
                            {
                                mxInfo = new db.sj_fybj_yzjl_cfd_mx();
                                mxInfo.yhid = Czy.yhid;
                                mxInfo.sjid = JImportData.GetTableid(Czy.dwid);
                                mxInfo.cfid = cfdInfo.cfid;
                                mxInfo.jzid = jzjl.jzid;
                                mxInfo.yzid = yzjl.yzid;
                                mxInfo.dwid = yzjl.dwid;
                                mxInfo.zt = 0;
                                mxInfo.last_modified = DateTime.Now;
                            }
                            mxInfo.ypmc = p.MedicineName;
                            mxInfo.yplx = p.MedicineType;
                            mxInfo.ypgg = p.Specifications;
                            mxInfo.ypjx = p.Dosage;
                            mxInfo.ypsl = p.No;
                            mxInfo.ypsldw = p.Unit;
                            // The usage field takes the same MedicineType value as yplx, and the
                            // remark holds the item's ID.
                            mxInfo.yfyl = p.MedicineType;
                            mxInfo.bzsm = p.ID;
                            if (isaddmx)
                            {
                                mxSqlArray.Add(dbll.bSjfybjyzjlcfdmx.AddSql(mxInfo));
                            }
                            else
                            {
                                mxSqlArray.Add(dbll.bSjfybjyzjlcfdmx.UpdateSql(mxInfo));
                            }
                        }
                        // All add/update statements for this prescription's medicines run in a
                        // single transaction call.
                        DbHelper.ExecuteSqlTran(mxSqlArray);
                        // The notification is sent only after the detail rows have been committed.
                        OpenIFS.MessageInfoSend(jzjl, yzjl, "处方通知");
                        //处方回传状态写入
                        db.sj_his_writeback HwbModel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + Pre.RegisterId + Pre.KeyValue + Pre.PreNo);
                        if (HwbModel == null)
                        {
                            HwbModel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + Pre.RegisterId + Pre.KeyValue);
                        }
                        if (HwbModel != null)
                        {
                            // GetState and GetTime mark the prescription as received.
                            HwbModel.GetState = true;
                            HwbModel.GetTime = DateTime.Now;
                            dbll.bSjhiswriteback.Update(HwbModel);
                        }
                    }
                    else
                    {
                        // With no matching visit, the same two-key writeback lookup is used, but
                        // the record is marked zt = 1 instead of received.
                        db.sj_his_writeback HwbModel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + Pre.RegisterId + Pre.KeyValue + Pre.PreNo);
                        if (HwbModel == null)
                        {
                            HwbModel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + Pre.RegisterId + Pre.KeyValue);
                        }
                        if (HwbModel != null)
                        {
                            HwbModel.zt = 1;
                            HwbModel.last_modified = DateTime.Now;
                            dbll.bSjhiswriteback.Update(HwbModel);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // The exception is logged under this method's name, and processing continues
                    // with the next prescription.
                    dbll.bRzexcption.WriteExcption(nameof(PreWriteSave), ex, Czy);
                }
            }
            // Runs every queued audit-log statement for the whole batch together.
            DbHelper.ExecuteSqlTran(sqlArray);
        }

        #endregion

        #region HIS接口触发

        /// <summary>
        /// IO查询单条
        /// </summary>
        /// <param name="iotype"></param>
        /// <param name="ioprop"></param>
        /// <param name="ioname"></param>
        /// <returns></returns>
        private static db.dm_xtgl_iosetting ioSettingLoad(db.loginCzy Czy, string iotype, string ioprop, string ioname)
        {
            // Stays null when nothing matches, and callers treat null as "interface not
            // configured". The catch block only rethrows, so errors reach the caller.
            db.dm_xtgl_iosetting model = null;
            try
            {
                // The name is matched with LIKE '%…%', so any setting whose name contains ioname
                // qualifies. When several match, the first in the returned order is used.
                List<db.dm_xtgl_iosetting> IoList = dbll.bDmxtgliosetting.GetModelFilter(Czy.yhid, " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and iotype='" + iotype + "' and ioprop='" + ioprop + "' and ioname like '%" + ioname + "%'");
                if (IoList.Count > 0)
                {
                    model = IoList[0];
                }
            }
            catch (Exception)
            {
                throw;
            }
            return model;
        }

        /// <summary>
        /// 单键提交而写入日志
        /// </summary>
        private static void interfaceWriteRz(string yhid, string dwid, string protype, string process, string msg)
        {
            // The log insert runs on a started task that is not awaited, so the caller continues
            // at once. A failure is logged with an operator built from yhid, dwid and czyid "io".
            Task task = new Task(() =>
            {
                try
                {
                    db.rz_interface_process model = new db.rz_interface_process();
                    model.yhid = yhid;
                    // The record id is a generated table id followed by 12 random characters.
                    model.sjid = JImportData.GetTableid(dwid) + JString.GetStrRandom(12);
                    model.rq = DateTime.Now;
                    model.protype = protype;
                    model.process = process;
                    model.msg = msg;
                    model.zt = 0;
                    model.dwid = dwid;
                    model.last_modified = DateTime.Now;
                    dbll.bRzinterfaceprocess.Add(model);
                }
                catch (Exception ex)
                {
                    db.loginCzy Czy = new db.loginCzy();
                    Czy.yhid = yhid;
                    Czy.dwid = dwid;
                    Czy.czyid = "io";
                    dbll.bRzexcption.WriteExcption(nameof(interfaceWriteRz), ex, Czy);
                }

            });
            task.Start();
        }

        /// <summary>
        /// HTTP提交通信
        /// </summary>
        /// <param name="setting">IO配置</param>
        /// <param name="_idc">通参</param>
        /// <returns></returns>
        private static JObject httpSend(db.dm_xtgl_iosetting setting, Dictionary<string, string> _idc)
        {
            //Http提交
            JObject jObject = new JObject();

            try
            {
                _idc.Add("ioaddress", setting.ioaddress);
                _idc.Add("iotype", setting.iotype);
                _idc.Add("ioprop", setting.ioprop);
                if (!string.IsNullOrEmpty(setting.iouser))
                {
                    _idc.Add("userName", setting.iouser);
                }
                if (!string.IsNullOrEmpty(setting.iostoken))
                {
                    _idc.Add("userStoken", setting.iostoken);
                }
                if (!string.IsNullOrEmpty(setting.io_v_databasename))
                {
                    _idc.Add("databasename", setting.io_v_databasename);
                }
                if (!string.IsNullOrEmpty(setting.io_v_tbname))
                {
                    _idc.Add("io_v_tbname", setting.io_v_tbname);
                }
                string res = HttpHelper.HttpPost(setting.ioaddress, _idc);
                // An empty reply leaves jObject empty. A caller then reading
                // jObject["statusCode"].ToString() throws NullReferenceException, and its own
                // catch block handles it.
                if (!string.IsNullOrEmpty(res))
                {
                    // Reply text that is not valid JSON also lands in the catch block below.
                    jObject = JObject.Parse(res);
                }
            }
            catch (Exception ex)
            {
                // Failure shape used by every caller: statusCode plus message.
                jObject.Add("statusCode", StatusCode._400);
                jObject.Add("message", ex.Message);
            }
            return jObject;
        }

        /// <summary>
        /// 其他类型触发接口
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="jzjlList"></param>
        private static void otherInterfaceTrigger(db.loginCzy Czy, List<db.sj_fybj_jzjl> jzjlList)
        {
            // Every setting with ioprop HISOther for the unit is loaded. The background task posts
            // the serialized visit list to each setting of http type and ignores the replies.
            List<db.dm_xtgl_iosetting> ioList = dbll.bDmxtgliosetting.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and ioprop='HISOther'");
            if (ioList.Count > 0)
            {
                // The lambda captures Czy and jzjlList by reference, so changes the caller makes
                // to the list after this call are visible to the task.
                Task task = new Task(() =>
                {
                    try
                    {
                        #region 执行业务
                        //数据不为空时
                        if (jzjlList.Count > 0)
                        {
                            //循环
                            foreach (db.dm_xtgl_iosetting setting in ioList)
                            {
                                //HTTP提交
                                if (setting.iotype == dbenum.Enum_XT_IOType.http.ToString())
                                {
                                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                                    _idc.Add("dwid", Czy.dwid);
                                    _idc.Add("dwmc", Czy.dwmc);
                                    _idc.Add("yhid", Czy.yhid);
                                    _idc.Add("jzjlList", JsonConvert.SerializeObject(jzjlList));
                                    // The log entry, which is itself on another task, is started
                                    // before the post so a record exists even if the post fails.
                                    interfaceWriteRz(Czy.yhid, Czy.dwid, setting.ioprop, setting.ioname, JsonConvert.SerializeObject(jzjlList));
                                    httpSend(setting, _idc);
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        dbll.bRzexcption.WriteExcption(nameof(otherInterfaceTrigger), ex, Czy);
                    }


                });
                task.Start();
            }
        }
        #endregion

        #region 账户BZ包

        /// <summary>
        /// BZ账户在线建卡
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="arrParame"></param>
        /// <param name="Model"></param>
        /// <returns></returns>
        public static string BZ_CreatePatiten(db.loginCzy Czy, JArray arrParame, out db.CreatePatiten Model)
        {
            // Returns an empty string on success, and also when no setting is found or it is not
            // http. In both of those cases Model stays null, so callers must check Model as well
            // as the error text.
            string error = string.Empty;
            Model = null;

            var ios = ioSettingLoad(Czy, dbenum.Enum_XT_IOType.http.ToString(), dbenum.Enum_XT_IOProp.HISCreatPatien.ToString(), "HIS在线建卡");
            if (ios != null)
            {
                //HTTP提交
                if (ios.iotype == "http")
                {
                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                    // Each element is cast to JObject and must carry paramename and paramevalue. A
                    // non-object element, a missing key or a repeated name throws here, outside
                    // the try block, so the exception reaches the caller.
                    foreach (JObject jo in arrParame)
                    {
                        _idc.Add(jo["paramename"].ToString(), jo["paramevalue"].ToString());
                    }
                    JObject jObject = httpSend(ios, _idc);
                    try
                    {
                        // A missing statusCode or data field throws inside the try block and
                        // becomes the returned error text.
                        if (jObject["statusCode"].ToString() == StatusCode._200)
                        {
                            Model = JsonConvert.DeserializeObject<db.CreatePatiten>(jObject["data"].ToString());
                        }
                        else
                        {
                            error = jObject["message"].ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        error = ex.Message;
                    }
                }
            }
            return error;
        }


        /// <summary>
        /// BZ账户科室列表
        /// </summary>
        /// <param name="departmentName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static JArray BZ_DepartMentList(db.loginCzy Czy, string departmentName, string type)
        {
            // Returns an empty array when no setting is found, when the status is not 200, or when
            // parsing fails. Only the parse failure is logged.
            JArray jObjectResult = new JArray();
            var ios = ioSettingLoad(Czy, dbenum.Enum_XT_IOType.http.ToString(), dbenum.Enum_XT_IOProp.HISDepartment.ToString(), "HIS科室清单接口");
            if (ios != null)
            {
                //HTTP提交
                if (ios.iotype == dbenum.Enum_XT_IOType.http.ToString())
                {
                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                    _idc.Add("departmentName", departmentName);
                    // A null or empty type is sent as "0".
                    _idc.Add("type", string.IsNullOrEmpty(type) ? "0" : type);
                    JObject jObject = httpSend(ios, _idc);
                    try
                    {
                        if (jObject["statusCode"].ToString() == StatusCode._200)
                        {
                            jObjectResult = JArray.Parse(jObject["data"].ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        dbll.bRzexcption.WriteExcption(nameof(BZ_DepartMentList), ex, Czy);
                    }
                }
            }
            return jObjectResult;
        }

        /// <summary>
        /// BZ账户医生列表
        /// </summary>
        /// <param name="departmentId"></param>
        /// <returns></returns>
        public static JArray BZ_DoctorList(db.loginCzy Czy, string departmentId)
        {
            JArray jObjectResult = new JArray();
            // Works the same way as the department list, but with a single departmentId form
            // field.
            var ios = ioSettingLoad(Czy, dbenum.Enum_XT_IOType.http.ToString(), dbenum.Enum_XT_IOProp.HISDoctor.ToString(), "HIS医生清单接口");
            if (ios != null)
            {
                //HTTP提交
                if (ios.iotype == dbenum.Enum_XT_IOType.http.ToString())
                {
                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                    _idc.Add("departmentId", departmentId);
                    JObject jObject = httpSend(ios, _idc);
                    try
                    {
                        if (jObject["statusCode"].ToString() == StatusCode._200)
                        {
                            jObjectResult = JArray.Parse(jObject["data"].ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        dbll.bRzexcption.WriteExcption(nameof(BZ_DoctorList), ex, Czy);
                    }
                }
            }
            return jObjectResult;
        }

        /// <summary>
        /// BZ获取项目清单
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        public static JArray BZ_GetPriceList(db.loginCzy Czy, string name, string type)
        {
            // Unlike the methods above, this one reads the first enabled (zt=0) HISPriceList
            // setting directly. It posts only name and type, without the configured user, token or
            // database fields.
            try
            {
                JArray jresult = new JArray();
                List<db.dm_xtgl_iosetting> ios = dbll.bDmxtgliosetting.GetModelFilter(Czy.yhid, " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and ioprop='HISPriceList' and zt=0");
                if (ios.Count > 0)
                {
                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                    _idc.Add("name", name);
                    _idc.Add("type", type);
                    string res = HttpHelper.HttpPost(ios[0].ioaddress, _idc);
                    // A null or non-JSON reply makes Parse throw, and that exception is rethrown
                    // to the caller below.
                    JObject jObject = JObject.Parse(res);
                    if (jObject["statusCode"].ToString() == StatusCode._200)
                    {
                        jresult = JArray.Parse(jObject["data"].ToString());
                    }
                }
                return jresult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 小程序消息推送HTTP接口
        /// <summary>
        /// Posts to the first enabled WxMsgPush setting. The parsed reply is not used further, so
        /// only transport or parse errors show up, through the exception log.
        /// </summary>
        public static void Bz_WeChateMessageSend(db.loginCzy Czy, string openid, string code, JObject messagInfo)
        {
            try
            {
                List<db.dm_xtgl_iosetting> ios = dbll.bDmxtgliosetting.GetModelFilter(Czy.yhid, " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and ioprop='WxMsgPush' and zt=0");
                if (ios.Count > 0)
                {
                    Dictionary<string, string> _idc = new Dictionary<string, string>();
                    _idc.Add("yhid", Czy.yhid);
                    _idc.Add("dwid", Czy.dwid);
                    _idc.Add("openid", openid);
                    _idc.Add("code", code);
                    _idc.Add("messageInfo", JsonConvert.SerializeObject(messagInfo));
                    string res = HttpHelper.HttpPost(ios[0].ioaddress, _idc);
                    JObject jObject = JObject.Parse(res);
                }
            }
            catch (Exception ex)
            {
                dbll.bRzexcption.WriteExcption(nameof(Bz_WeChateMessageSend), ex, Czy);
            }
        }

        #endregion

        #region 高危因素单

        /// <summary>
        /// 判断病人门诊档案是否存在
        /// </summary>
        /// <returns></returns>
        public static string PatienCrmExsit(HttpRequest res)
        {
            // Looks up the newest outpatient file by patient id and ID card, then retries by ID
            // card alone. A missing request field becomes null, which concatenates as an empty
            // string. Example: no patientId gives patientid='', which usually sends the lookup to
            // the card-only retry.
            string status = StatusCode._400;
            string message = string.Empty;
            StringBuilder reVal = new StringBuilder();
            try
            {
                string yhid = EscapeSqlLiteral(res["yhid"]);
                string dwid = EscapeSqlLiteral(res["dwid"]);
                string patientId = EscapeSqlLiteral(res["patientId"]);
                string idCard = EscapeSqlLiteral(res["idCard"]);
                JArray arrayPatien = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ckmz_hs where yhid='" + yhid + "' and jdyyid='" + dwid + "' and patientid='" + patientId + "' and sfz_hm='" + idCard + "' order by jdrq desc");
                if (arrayPatien.Count == 0)
                {
                    arrayPatien = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ckmz_hs where yhid='" + yhid + "' and jdyyid='" + dwid + "' and sfz_hm='" + idCard + "' order by jdrq desc");
                }
                if (arrayPatien.Count > 0)
                {
                    JObject objPatien = new JObject();
                    // Takes only the first row, which is the latest jdrq because of the sort.
                    foreach (JObject jo in arrayPatien)
                    {
                        objPatien = jo;
                        break;
                    }
                    status = StatusCode._200;
                    message = ("数据获取成功");
                    reVal.Append(JsonConvert.SerializeObject(objPatien));
                }
                else
                {
                    message = ("未找到该病人门诊建档信息");
                }
            }
            catch (Exception ex)
            {
                message = JString.ReplaceAll(ex.Message);
            }
            // Every outcome is wrapped in the CallBackCode envelope, and data is empty when
            // nothing was found or an error occurred.
            return JString.CallBackCode(status, message, "data", reVal.ToString().TrimEnd(','));

        }



        /// <summary>
        /// 高危因素单查询
        /// </summary>
        /// <param name="res"></param>
        public static string IfsInfoLoad(HttpRequest res)
        {
            // Loads the stored request by sjid and branches on dataType. Any other dataType leaves
            // status at failure with an empty message.
            string status = StatusCode._400;
            string message = string.Empty;
            StringBuilder reVal = new StringBuilder();
            try
            {
                JArray arrIfs = DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_ifsinfo where sjid='" + EscapeSqlLiteral(res["sjid"]) + "'");
                if (arrIfs.Count > 0)
                {
                    JObject objIfs = new JObject();
                    foreach (JObject job in arrIfs)
                    {
                        objIfs = job;
                        break;
                    }
                    if (objIfs["dataType"].ToString() == "产科门诊病历调阅")
                    {
                        // PatienCrmObj throws when no file exists. The outer catch then returns
                        // that message with failure status.
                        JObject objPostPat = PatienCrmObj(JObject.Parse(objIfs["saveParame"].ToString()));
                        reVal.Append(JsonConvert.SerializeObject(objPostPat));
                        status = StatusCode._200;
                        message = ("数据获取成功");
                    }
                    else if (objIfs["dataType"].ToString() == "产科住院高危添加")
                    {
                        //尝试获取,门诊高危因素档案信息并返回给前端
                        JObject objPatien = null;
                        // For inpatient high-risk additions, a failed outpatient lookup is
                        // ignored, so postParame is still returned, just without ycfid or gwycfid.
                        try
                        {
                            objPatien = PatienCrmObj(JObject.Parse(objIfs["saveParame"].ToString()));
                        }
                        catch (Exception)
                        {
                        }
                        JObject PostObj = JObject.Parse(objIfs["postParame"].ToString());
                        try
                        {
                            if (objPatien != null)
                            {
                                // Add throws if postParame already has the key, and that error is
                                // swallowed. An existing gwycfid therefore leaves ycfid added and
                                // gwycfid unchanged.
                                PostObj.Add("ycfid", objPatien["ycfid"].ToString());
                                PostObj.Add("gwycfid", objPatien["gwycfid"].ToString());
                            }
                        }
                        catch (Exception)
                        {
                        }
                        reVal.Append(JsonConvert.SerializeObject(PostObj));
                        status = StatusCode._200;
                        message = ("数据获取成功");
                    }

                }
                else
                {
                    message = ("非法参数,未找到对应的请求信息");
                }
            }
            catch (Exception ex)
            {
                message = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(status, message, "data", reVal.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Requires yhid, dwid and ycfid in ObjData, since a missing key makes ToString throw.
        /// Returns the first matching row, or throws when there is none.
        /// </summary>
        private static JObject PatienCrmObj(JObject ObjData)
        {
            string yhid = EscapeSqlLiteral(ObjData["yhid"].ToString());
            string dwid = EscapeSqlLiteral(ObjData["dwid"].ToString());
            string ycfid = EscapeSqlLiteral(ObjData["ycfid"].ToString());
            JArray arrayPatien = DbHelper.QueryArr("select * from " + DbHelper._FN + ".dbo.vw_ckmz_hs where yhid='" + yhid + "' and jdyyid='" + dwid + "' and ycfid='" + ycfid + "'");
            if (arrayPatien.Count > 0)
            {
                JObject objPatien = new JObject();
                foreach (JObject jo in arrayPatien)
                {
                    objPatien = jo;
                    break;
                }
                return objPatien;
            }
            else
            {
                throw new Exception("未找到该病人门诊建档信息");
            }
        }

        /// <summary>
        /// 高危因素单写入
        /// </summary>
        /// <param name="res"></param>
        public static string IfsGwysWrite(HttpRequest res)
        {
            string status = StatusCode._400;
            string message = string.Empty;
            StringBuilder reVal = new StringBuilder();
            try
            {
                // The positional insert supplies 16 values: a new GUID with its hyphens removed,
                // twelve request fields in this order, then getdate(), 0 and getdate(). The
                // table's column order must match. Missing request fields are stored as empty
                // strings.
                DbHelper.ExecuteSql("insert into " + DbHelper._HIS + ".dbo.sj_his_writegwys values " +
                    "(replace(newid(),'-','')," +
                    "'" + EscapeSqlLiteral(res["patientId"]) + "'," +
                    "'" + EscapeSqlLiteral(res["patientName"]) + "'," +
                    "'" + EscapeSqlLiteral(res["idCard"]) + "'," +
                    "'" + EscapeSqlLiteral(res["keyValue"]) + "'," +
                    "'" + EscapeSqlLiteral(res["beHosNumber"]) + "'," +
                    "'" + EscapeSqlLiteral(res["ycfid"]) + "'," +
                    "'" + EscapeSqlLiteral(res["gwycfid"]) + "'," +
                    "'" + EscapeSqlLiteral(res["ysdm"]) + "'," +
                    "'" + EscapeSqlLiteral(res["yhid"]) + "'," +
                    "'" + EscapeSqlLiteral(res["dwid"]) + "'," +
                    "'" + EscapeSqlLiteral(res["doctorId"]) + "'," +
                    "'" + EscapeSqlLiteral(res["doctorName"]) + "'," +
                    "getdate()," +
                    "0," +
                    "getdate())");
                // The callback runs only when ycfid is present. If it throws, the inserted row
                // stays and failure status is returned.
                if (!string.IsNullOrEmpty(res["ycfid"]))
                {
                    db.loginCzy Czy = new db.loginCzy();
                    Czy.ksmc = "产科专员";
                    Czy.yhid = res["yhid"];
                    Czy.dwid = res["dwid"];
                    // Blank doctor fields fall back to "住院医生" for the name and "IFS" for both ids.
                    Czy.xm = string.IsNullOrEmpty(res["doctorName"]) ? "住院医生" : res["doctorName"];
                    Czy.czyid = string.IsNullOrEmpty(res["doctorId"]) ? "IFS" : res["doctorId"];
                    Czy.ryid = string.IsNullOrEmpty(res["doctorId"]) ? "IFS" : res["doctorId"];
                    dbll.bSjycfgwycf.gwycfGwysAddCallBack(Czy, res["ycfid"], res["gwycfid"], res["ysdm"]);
                }
                status = StatusCode._200;
                message = ("高危因素添加成功");
            }
            catch (Exception ex)
            {
                message = JString.ReplaceAll(ex.Message);
            }
            // Nothing is ever appended to reVal here, so data is always empty and only status and
            // message carry the result.
            return JString.CallBackCode(status, message, "data", reVal.ToString().TrimEnd(','));
        }
        #endregion

        /// <summary>
        /// SQL 字符串字面量转义
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
