/*
 * Calls configured external HTTP interfaces and also writes incoming lab results back into local
 * records. Each outgoing call looks up an interface setting with ioSettingLoad by type "http", a
 * property and a name, then posts operator fields or caller data to that setting's address and
 * passes the reply back; the calls differ in how a missing setting or an error reaches the caller
 * (thrown, logged, or put into strMsg and a JSON envelope). otheTrigger posts a serialized record
 * list to every HTTP setting of property Other for the operator's unit, on a background task that
 * nobody waits for. Ga_BZ_IO_LisAutoWrite handles the incoming direction: it parses pushed
 * results, maps each request number to a record id through sj_fybj_sqd, copies result items into
 * the records chosen by request type, and flags the matching write-back entry as fetched.
 */
using db;
using dbll;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        /// <summary>
        /// Asks the configured LIS load interface to fetch results for one request number sqdh and
        /// returns whatever JObject httpSend yields. It keeps no local state and writes nothing
        /// itself. A missing configuration is raised as an exception, not returned as a message.
        /// </summary>
        public static JObject BZ_IO_LOADLISTDATA(loginCzy Czy, string sqdh)
        {
            try
            {
                // Starts as an empty object, but the only path that reaches the return assigns it
                // from httpSend, so the caller never receives this empty instance.
                JObject jb = new JObject();
                // The lookup key is the triple of type "http", property "LISDATALOAD" and the name
                // "LIS结果手动获取". A null result means no setting exists for that triple for this
                // operator.
                dm_xtgl_iosetting model = ioSettingLoad(Czy, "http", "LISDATALOAD", "LIS结果手动获取");
                if (model != null)
                {
                    // These four keys are all that is sent. The unit id and name and yhid come
                    // from the operator, so two operators of different units asking for the same
                    // sqdh send different parameter sets.
                    Dictionary<string, string> idc = new Dictionary<string, string>();
                    idc.Add("dwid", Czy.dwid);
                    idc.Add("dwmc", Czy.dwmc);
                    idc.Add("yhid", Czy.yhid);
                    idc.Add("sqdh", sqdh);

                    // httpSend receives both the setting (address and type) and the parameters.
                    // Its exceptions are not handled here and pass through the catch below to the
                    // caller.
                    jb = httpSend(model, idc);
                }
                else
                {
                    // Unlike BZ_IO_hydkd, which reports a missing setting in strMsg, this method
                    // fails with an exception, so callers must wrap it in their own try/catch.
                    throw (new Exception("未找到配置的接口信息"));
                }
                return jb;
            }
            catch (Exception ex)
            {
                // The catch rethrows the same exception object, so both the missing-setting error
                // and any httpSend failure reach the caller unchanged in type and message.
                throw ex;
            }
        }

        /// <summary>
        /// 添加以后其他触发器，直接触发全部其他触发器类型的接口
        /// </summary>
        /// <param name="jzjlList"></param>
        private static void otheTrigger(loginCzy Czy, List<sj_fybj_jzjl> jzjlList)
        {
            // Loads every setting of property 'Other' for the operator's unit. The unit id is
            // quoted into the SQL text with single quotes doubled, so an id written O'B becomes
            // O''B inside the literal; a null dwid becomes an empty string and matches only rows
            // whose dwid is empty.
            List<dm_xtgl_iosetting> ioList = bDmxtgliosetting.GetModelFilter(Czy.yhid, " and dwid='" + (Czy.dwid ?? string.Empty).Replace("'", "''") + "' and ioprop='Other'");
            // With no matching setting the method returns at once and creates no task, so an empty
            // configuration costs only the query above.
            if (ioList.Count > 0)
            {
                // The task is created unstarted and started below; the method returns without
                // waiting, so the caller never sees results or exceptions from the sends. The
                // lambda captures the list reference, so the list is read when the task runs, not
                // when otheTrigger is called.
                Task task = new Task(() =>
                {
                    try
                    {
                        // An empty record list sends nothing, even when settings exist, though the
                        // settings query above still ran.
                        if (jzjlList.Count > 0)
                        {
                            // The settings are sent one after another on the same task; because
                            // the try/catch surrounds the whole loop, the first setting that
                            // throws stops all settings after it.
                            foreach (var model in ioList)
                            {
                                // Only settings whose iotype is exactly "http" are sent; any other
                                // type is passed over without a log entry.
                                if (model.iotype == "http")
                                {
                                    // A new dictionary is built per setting, so every setting
                                    // receives the same four keys with identical values.
                                    Dictionary<string, string> idc = new Dictionary<string, string>();
                                    idc.Add("dwid", Czy.dwid);
                                    idc.Add("dwmc", Czy.dwmc);
                                    idc.Add("yhid", Czy.yhid);
                                    // The whole record list is serialized to one JSON string and
                                    // sent as a single parameter named jzjlList next to the unit
                                    // and yhid keys.
                                    idc.Add("jzjlList", JsonConvert.SerializeObject(jzjlList));
                                    // The log entry is written before the send, so a request that
                                    // fails in httpSend still leaves a log row carrying the
                                    // setting's ioprop, ioname and the same JSON payload.
                                    interfaceWriteRz(Czy.yhid, Czy.dwid, model.ioprop, model.ioname, JsonConvert.SerializeObject(jzjlList));
                                    // The reply of httpSend is discarded; this trigger only
                                    // notifies the external side and never reads anything back.
                                    httpSend(model, idc);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are logged under the name "otheTrigger" with the operator,
                        // since no caller is waiting to receive them.
                        bRzexcption.WriteExcption("otheTrigger", ex, Czy);
                    }
                });
                // Start hands the task to the default scheduler; from here on the send runs
                // concurrently with whatever the caller does next.
                task.Start();
            }
        }

        /// <summary>
        /// 婚检孕检 开单
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="_idc"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        public static string BZ_IO_hydkd(loginCzy Czy, Dictionary<string, string> _idc, out string strMsg)
        {
            // The status starts at the 400 code and changes only when the remote reply reports the
            // 200 code; a missing setting, a remote failure and an exception all leave 400 in the
            // returned envelope.
            string str = StatusCode._400;
            // The out parameter is assigned first so that it holds a value on every path,
            // including when the catch runs.
            strMsg = string.Empty;
            // jbData stays an empty object unless the remote call succeeds, so the "data" key is
            // present in every envelope, as {} on failure.
            JObject jbData = new JObject();
            JObject jb = new JObject();
            try
            {
                // Uses the same setting triple as BZ_IO_hydkdYh: type "http", property "Other" and
                // the name "HIS婚检孕优开单二次接口".
                dm_xtgl_iosetting model = ioSettingLoad(Czy, "http", "Other", "HIS婚检孕优开单二次接口");
                if (model != null)
                {
                    // The caller's dictionary is posted unchanged to the setting's address through
                    // HttpHelper.HttpPost. The reply text must be JSON, otherwise Parse throws and
                    // the catch turns the parse error into strMsg.
                    JObject resJB = JObject.Parse(HttpHelper.HttpPost(model.ioaddress.ToString(), _idc));
                    // The remote statusCode is compared as a string with StatusCode._200.
                    // Convert.ToString of a missing key gives an empty string, so a reply without
                    // statusCode counts as failure rather than throwing.
                    if (Convert.ToString(resJB["statusCode"]) == StatusCode._200)
                    {
                        str = StatusCode._200;
                        // On success the remote message is passed through unchanged as both strMsg
                        // and the envelope message.
                        strMsg = Convert.ToString(resJB["message"]);
                        // The remote data is turned into a string and parsed again, so it must
                        // hold a JSON object; an array or missing value makes Parse throw and ends
                        // in the catch.
                        jbData = JObject.Parse(Convert.ToString(resJB["data"]));
                    }
                    else
                    {
                        // On remote failure the remote message is still returned, so the caller
                        // sees the other side's reason with status 400 and empty data.
                        strMsg = Convert.ToString(resJB["message"]);
                    }
                }
                else
                {
                    // A missing setting is reported as a message, not an exception, and the
                    // envelope keeps status 400.
                    strMsg = "没有找到对应的接口信息";
                }

            }
            catch (Exception ex)
            {
                // The exception message is run through JString.ReplaceAll before it becomes the
                // message; the exception itself is not logged here.
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // The envelope is built after the try/catch, so it always has the keys statusCode,
            // message and data in that order, whatever path was taken above.
            jb.Add("statusCode", str);
            jb.Add("message", strMsg);
            jb.Add("data", jbData);
            // The caller receives JSON text, not a JObject, and the message also arrives through
            // strMsg.
            return JsonConvert.SerializeObject(jb);
        }
        /// <summary>
        ///  婚检孕检 开单优化版 
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="objParm"></param>
        /// <param name="strMsg"></param>
        /// <returns></returns>
        public static string BZ_IO_hydkdYh(loginCzy Czy, JObject objParm, out string strMsg)
        {
            string str = string.Empty;
            string resData = string.Empty;
            // strMsg stays empty unless an exception occurs, so an empty strMsg here does not mean
            // the remote call succeeded.
            strMsg = string.Empty;
            JArray js = new JArray();
            // jb stays an empty object when no setting exists or the request fails, so the method
            // then returns the text {}.
            JObject jb = new JObject();
            StringBuilder sb = new StringBuilder();
            try
            {

                // Same setting triple as BZ_IO_hydkd; the two methods differ in how they send and
                // how they wrap the reply.
                dm_xtgl_iosetting model = ioSettingLoad(Czy, "http", "Other", "HIS婚检孕优开单二次接口");
                if (model != null)
                {
                    // objParm is sent as a JSON body with method POST and UTF-8 encoding, and the
                    // parsed reply replaces jb. No status in the reply is checked; whatever the
                    // remote side answers is passed on.
                    jb = JObject.Parse(HttpHelper.HttpPostJson(model.ioaddress.ToString(), "POST", "UTF-8", objParm.ToString()));
                }
                else
                {

                }

            }
            catch (Exception ex)
            {
                // If the post or the Parse throws, jb keeps its earlier empty value, so the caller
                // gets {} together with the message in strMsg.
                strMsg = JString.ReplaceAll(ex.Message);
            }

            // The remote reply is returned re-serialized by Json.NET, so its formatting may differ
            // from the bytes the remote side sent, but its content is the same.
            return JsonConvert.SerializeObject(jb);
        }

       
        /// <summary>
        /// 检验结果回写三合一由软件自动读取
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string Ga_BZ_IO_LisAutoWrite(HttpRequest res)
        {
            // No logged-in user exists for this pushed call, so an operator is built from the
            // request's yhid and dwid, with czyid and xm both set to "interface"; it drives every
            // lookup below and the exception log.
            loginCzy Czy = new loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            // jbData is the value returned at the end; if resultData cannot be parsed it stays
            // empty and the method returns {}.
            JObject jbData = new JObject();
            try
            {

                // DataType chooses the handler. Only "SOLNONO" is handled below; any other value
                // writes nothing and just echoes the parsed data.
                string DataType = res["DataType"];
                // resultData must hold a JSON object. A parse error is logged by the catch and the
                // caller gets {} back.
                jbData = JObject.Parse(res["resultData"]);
                // Nothing is written unless the pushed payload's own statusCode equals the 200
                // code. A payload without statusCode makes ToString on null throw, which is logged
                // and stops processing.
                if (jbData["statusCode"].ToString() == StatusCode._200)
                {
                    switch (DataType)
                    {
                        case "SOLNONO":
                            // Each element of data is one request, carrying sqdh, sqdlx, tmh and
                            // the item list listmx. Any missing key among these throws on ToString
                            // and stops the remaining requests.
                            foreach (JObject j in jbData["data"])
                            {
                                // The request type is matched by substring: a sqdlx containing
                                // "两癌" or "初筛" goes to the fkjc/hpv records, and every other type
                                // goes to the male/female branch below.
                                if (j["sqdlx"].ToString().Contains("两癌") || j["sqdlx"].ToString().Contains("初筛"))
                                {
                                    // Finds the record id dybid from the first active (zt=0)
                                    // sj_fybj_sqd row with this request number; the number is
                                    // quoted with single quotes doubled. No ORDER BY is given, so
                                    // with several active rows any one of them may be chosen.
                                    object dybid = DbHelper.GetSingle("select top 1 dybid from " + DbHelper._FN + ".dbo.sj_fybj_sqd where sqdh='" + j["sqdh"].ToString().Replace("'", "''") + "' and zt=0 ");
                                    // When no active request row exists the item's results are
                                    // skipped, but the write-back marking after this if/else still
                                    // runs for the item.
                                    if (dybid != null)
                                    {
                                        // All three records share dybid as their key; a missing
                                        // record comes back as null and is checked before use.
                                        sj_lasc_gja_fkjc fkjc = bSjlascgjafkjc.GetModel(Czy.yhid, dybid.ToString());
                                        sj_lasc_gja_hpv hpv = bSjlascgjahpv.GetModel(Czy.yhid, dybid.ToString());
                                        sj_lasc_gja_gjxb gjxb = bSjlascgjagjxb.GetModel(Czy.yhid, dybid.ToString());
                                        // Without an fkjc record nothing in this branch is saved,
                                        // even if an hpv record exists for the same id.
                                        if (fkjc != null)
                                        {
                                            // Items are matched on xmmc (exact text) for the fkjc
                                            // fields and on ywsx (substring "HPV") for the hpv
                                            // result, so one item can feed both records.
                                            foreach (JObject sj2 in j["listmx"])
                                            {
                                                if (sj2["xmmc"].ToString() == "清洁度")
                                                {
                                                    // The result text is stored as is, so whatever the
                                                    // laboratory sends, including an empty string,
                                                    // replaces the earlier value.
                                                    fkjc.fmw_qjd = sj2["result"].ToString();
                                                }
                                                if (sj2["xmmc"].ToString() == "PH值")
                                                {
                                                }
                                                if (sj2["xmmc"].ToString() == "念珠菌")
                                                {
                                                }
                                                if (sj2["xmmc"].ToString() == "滴虫")
                                                {
                                                    fkjc.fmw_dc = sj2["result"].ToString();
                                                }
                                                // HPV items are read only when an hpv record exists;
                                                // other items still fill fkjc.
                                                if (hpv != null)
                                                {
                                                    if (sj2["ywsx"].ToString().Contains("HPV"))
                                                    {
                                                        // Any result containing "阳性" sets positive and every
                                                        // other text, empty included, sets negative. Later
                                                        // HPV items overwrite earlier ones: results "HPV16
                                                        // 阳性" then "阴性" leave hpv_jg as "阴性".
                                                        if (sj2["result"].ToString().Contains("阳性"))
                                                        {
                                                            hpv.hpv_jg = "阳性";
                                                        }
                                                        else
                                                        {
                                                            hpv.hpv_jg = "阴性";
                                                        }
                                                    }
                                                }
                                            }
                                            // fkjc is saved once, after all items have been copied
                                            // in.
                                            bSjlascgjafkjc.Update(fkjc);
                                            if (hpv != null)
                                            {
                                                // hpv is saved only when it was loaded, and it is
                                                // saved even if no item touched it.
                                                bSjlascgjahpv.Update(hpv);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Same active-request lookup as in the other branch, again
                                    // taking the first zt=0 row for the request number.
                                    object dybid = DbHelper.GetSingle("select top 1 dybid from " + DbHelper._FN + ".dbo.sj_fybj_sqd where sqdh='" + j["sqdh"].ToString().Replace("'", "''") + "' and zt=0 ");
                                    if (dybid != null)
                                    {
                                        //TORCH
                                        if (j["sqdlx"].ToString().Contains("男"))
                                        {
                                            // The male record is keyed by the same dybid; without
                                            // it this request's items are ignored.
                                            sj_solnono_bsxwn bsxw = bSjhjyybsxwn.GetModel(Czy.yhid, dybid.ToString());
                                            if (bsxw != null)
                                            {
                                                // Items are matched on exact ywsx codes, one
                                                // separate if per code, so an item is checked
                                                // against every code in turn and a code appearing
                                                // twice lets the later item win.
                                                foreach (JObject sj2 in j["listmx"])
                                                {
                                                    // HIV also sets the performed flag hivzx to "有". The
                                                    // result counts as positive only when it is exactly
                                                    // "阳性" or "+"; anything else, such as "弱阳性" or an
                                                    // empty string, is written as "阴性".
                                                    if (sj2["ywsx"].ToString() == "HIV")
                                                    {
                                                        bsxw.hivzx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.hivscjg = "阳性";
                                                            bsxw.hivsc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.hivsc = "阴性";
                                                            bsxw.hivscjg = "阴性";
                                                        }
                                                    }

                                                    // Each marker writes the same positive/negative
                                                    // value into two fields; HBeAb additionally sets the
                                                    // flag ygbmky_zx to "有".
                                                    if (sj2["ywsx"].ToString() == "HBeAb")
                                                    {
                                                        bsxw.ygbmky_zx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygykt_jg = "阳性";
                                                            bsxw.hbeab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygykt_jg = "阴性";
                                                            bsxw.hbeab = "阴性";
                                                        }
                                                    }

                                                    // Same exact-match rule: "+" gives "阳性" in both
                                                    // ygeky_jg and hbeag, and any other text gives "阴性"
                                                    // in both.
                                                    if (sj2["ywsx"].ToString() == "HBeAg")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygeky_jg = "阳性";
                                                            bsxw.hbeag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygeky_jg = "阴性";
                                                            bsxw.hbeag = "阴性";
                                                        }
                                                    }

                                                    // HBsAb fills ygbmkt_jg and hbsab with the same
                                                    // value under the same rule.
                                                    if (sj2["ywsx"].ToString() == "HBsAb")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygbmkt_jg = "阳性";
                                                            bsxw.hbsab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygbmkt_jg = "阴性";
                                                            bsxw.hbsab = "阴性";
                                                        }
                                                    }
                                                    // HBsAg fills ygbmky_jg and hbsag; the "有" flag for
                                                    // this group is set only by the HBeAb item above,
                                                    // not here.
                                                    if (sj2["ywsx"].ToString() == "HBsAg")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygbmky_jg = "阳性";
                                                            bsxw.hbsag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygbmky_jg = "阴性";
                                                            bsxw.hbsag = "阴性";
                                                        }
                                                    }
                                                    // HBcAb fills yghxktjg and hbcab with the same
                                                    // value.
                                                    if (sj2["ywsx"].ToString() == "HBcAb")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.yghxktjg = "阳性";
                                                            bsxw.hbcab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.yghxktjg = "阴性";
                                                            bsxw.hbcab = "阴性";
                                                        }
                                                    }

                                                    // TP-Ab sets the performed flag mdzx to "有" and
                                                    // writes the same value into mdlxt and mdscjg.
                                                    if (sj2["ywsx"].ToString() == "TP-Ab")
                                                    {
                                                        bsxw.mdzx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.mdlxt = "阳性";
                                                            bsxw.mdscjg = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.mdlxt = "阴性";
                                                            bsxw.mdscjg = "阴性";
                                                        }
                                                    }
                                                    // The blood group is accepted with or without the
                                                    // "型" suffix and always stored with it, so "AB"
                                                    // becomes "AB型". Comparison is case sensitive, so
                                                    // "ab" or any other text leaves abo unchanged.
                                                    if (sj2["ywsx"].ToString() == "ABO")
                                                    {
                                                        if (sj2["result"].ToString() == "A" || sj2["result"].ToString() == "A型") bsxw.abo = "A型";
                                                        else if (sj2["result"].ToString() == "B" || sj2["result"].ToString() == "B型") bsxw.abo = "B型";
                                                        else if (sj2["result"].ToString() == "AB" || sj2["result"].ToString() == "AB型") bsxw.abo = "AB型";
                                                        else if (sj2["result"].ToString() == "O" || sj2["result"].ToString() == "O型") bsxw.abo = "O型";
                                                    }
                                                    // RH follows the positive rule: only "阳性" or "+"
                                                    // gives "阳性", everything else "阴性".
                                                    if (sj2["ywsx"].ToString() == "RH")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.rh = "阳性";
                                                        else bsxw.rh = "阴性";
                                                    }
                                                    // Numeric items go through LabDecimal; an empty
                                                    // result is skipped, so the earlier stored value
                                                    // stays.
                                                    if (sj2["ywsx"].ToString() == "Cr")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.jg = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    // In the male record LQJSC fills only lqjjc; the
                                                    // female branch below also fills lqjsc.
                                                    if (sj2["ywsx"].ToString() == "LQJSC")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.lqjjc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.lqjjc = "阴性";
                                                        }
                                                    }
                                                    // ALT stores both the number (gbzam) and the raw
                                                    // text (zam_yc). zam becomes "异常" only above 40; a
                                                    // value of 52 sets it, while 35 leaves zam with
                                                    // whatever it held before, so it is never reset
                                                    // here.
                                                    if (sj2["ywsx"].ToString() == "ALT")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString()))
                                                        {
                                                            bsxw.gbzam = LabDecimal(sj2["result"].ToString());
                                                            bsxw.zam_yc = sj2["result"].ToString();
                                                            if (LabDecimal(sj2["result"].ToString()) > 40)
                                                            {
                                                                bsxw.zam = "异常";
                                                            }
                                                        }
                                                    }

                                                }
                                                // The male record is saved once, after the whole
                                                // item list has been copied in.
                                                bSjhjyybsxwn.Update(bsxw);
                                            }
                                        }
                                        else if (j["sqdlx"].ToString().Contains("女"))
                                        {
                                            // The female record uses the same id but a different
                                            // table and has more fields, so its item list is
                                            // longer than the male one.
                                            sj_solnono_bsxwv bsxw = bSjhjyybsxwv.GetModel(Czy.yhid, dybid.ToString());
                                            if (bsxw != null)
                                            {
                                                foreach (JObject sj2 in j["listmx"])
                                                {
                                                    #region 字段
                                                    // The markers from HIV to TP-Ab follow the same
                                                    // exact-match rule and field pairs as the male
                                                    // branch.
                                                    if (sj2["ywsx"].ToString() == "HIV")
                                                    {
                                                        bsxw.hivzx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.hivscjg = "阳性";
                                                            bsxw.hivsc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.hivsc = "阴性";
                                                            bsxw.hivscjg = "阴性";
                                                        }
                                                    }

                                                    if (sj2["ywsx"].ToString() == "HBeAb")
                                                    {
                                                        bsxw.ygbmky_zx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygykt_jg = "阳性";
                                                            bsxw.hbeab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygykt_jg = "阴性";
                                                            bsxw.hbeab = "阴性";
                                                        }
                                                    }

                                                    if (sj2["ywsx"].ToString() == "HBeAg")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygeky_jg = "阳性";
                                                            bsxw.hbeag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygeky_jg = "阴性";
                                                            bsxw.hbeag = "阴性";
                                                        }
                                                    }

                                                    if (sj2["ywsx"].ToString() == "HBsAb")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygbmkt_jg = "阳性";
                                                            bsxw.hbsab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygbmkt_jg = "阴性";
                                                            bsxw.hbsab = "阴性";
                                                        }
                                                    }
                                                    if (sj2["ywsx"].ToString() == "HBsAg")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.ygbmky_jg = "阳性";
                                                            bsxw.hbsag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.ygbmky_jg = "阴性";
                                                            bsxw.hbsag = "阴性";
                                                        }
                                                    }
                                                    if (sj2["ywsx"].ToString() == "HBcAb")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.yghxktjg = "阳性";
                                                            bsxw.hbcab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.yghxktjg = "阴性";
                                                            bsxw.hbcab = "阴性";
                                                        }
                                                    }

                                                    if (sj2["ywsx"].ToString() == "TP-Ab")
                                                    {
                                                        bsxw.mdzx = "有";
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.mdlxt = "阳性";
                                                            bsxw.mdscjg = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.mdlxt = "阴性";
                                                            bsxw.mdscjg = "阴性";
                                                        }
                                                    }
                                                    // Blood group normalisation is the same as in the
                                                    // male branch: a letter with or without "型" is
                                                    // stored with the suffix.
                                                    if (sj2["ywsx"].ToString() == "ABO")
                                                    {
                                                        if (sj2["result"].ToString() == "A" || sj2["result"].ToString() == "A型") bsxw.abo = "A型";
                                                        else if (sj2["result"].ToString() == "B" || sj2["result"].ToString() == "B型") bsxw.abo = "B型";
                                                        else if (sj2["result"].ToString() == "AB" || sj2["result"].ToString() == "AB型") bsxw.abo = "AB型";
                                                        else if (sj2["result"].ToString() == "O" || sj2["result"].ToString() == "O型") bsxw.abo = "O型";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "RH")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.rh = "阳性";
                                                        else bsxw.rh = "阴性";
                                                    }
                                                    // KSXTSY is stored as a number via LabDecimal into
                                                    // xt; an empty result keeps the old value.
                                                    if (sj2["ywsx"].ToString() == "KSXTSY")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString()))
                                                        {
                                                            bsxw.xt = LabDecimal(sj2["result"].ToString());
                                                        }
                                                    }
                                                    // XSXB, NZJGR, DCGR, ACWSY and SYYYT each store "阳性"
                                                    // only for exactly "阳性" or "+", otherwise "阴性".
                                                    if (sj2["ywsx"].ToString() == "XSXB")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.xsxb = "阳性";
                                                        else bsxw.xsxb = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "NZJGR")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.nqjgr = "阳性";
                                                        else bsxw.nqjgr = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "DCGR")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.dcgr = "阳性";
                                                        else bsxw.dcgr = "阴性";
                                                    }
                                                    // BDQJD is kept as text; only a non-empty result
                                                    // replaces qjd.
                                                    if (sj2["ywsx"].ToString() == "BDQJD")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.qjd = sj2["result"].ToString();
                                                    }
                                                    if (sj2["ywsx"].ToString() == "ACWSY")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.axwsy = "阳性";
                                                        else bsxw.axwsy = "阴性";
                                                    }
                                                    // Here LQJSC writes the same value into both lqjsc
                                                    // and lqjjc.
                                                    if (sj2["ywsx"].ToString() == "LQJSC")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+")
                                                        {
                                                            bsxw.lqjsc = "阳性";
                                                            bsxw.lqjjc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            bsxw.lqjsc = "阴性";
                                                            bsxw.lqjjc = "阴性";
                                                        }
                                                    }
                                                    if (sj2["ywsx"].ToString() == "SYYYT")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.syyytsc = "阳性";
                                                        else bsxw.syyytsc = "阴性";
                                                    }
                                                    // HGB, RBC, PLT and WBC are converted with
                                                    // LabDecimal; empty results leave the stored numbers
                                                    // untouched.
                                                    if (sj2["ywsx"].ToString() == "HGB")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.xhdb = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    if (sj2["ywsx"].ToString() == "RBC")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.hxb = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    if (sj2["ywsx"].ToString() == "PLT")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.xxb = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    if (sj2["ywsx"].ToString() == "WBC")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.bxb = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    // The percentage items accept two spellings of the
                                                    // code each, as in "MON%" and "Mon%", and store the
                                                    // result text without converting it to a number.
                                                    if (sj2["ywsx"].ToString() == "MON%" || sj2["ywsx"].ToString() == "Mon%")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.dhxbbl = sj2["result"].ToString();
                                                    }
                                                    if (sj2["ywsx"].ToString() == "LYM%" || sj2["ywsx"].ToString() == "Lym%")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.lbxbbl = sj2["result"].ToString();
                                                    }
                                                    if (sj2["ywsx"].ToString() == "BASO%" || sj2["ywsx"].ToString() == "Bas%")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.sjxlxbbl = sj2["result"].ToString();
                                                    }
                                                    if (sj2["ywsx"].ToString() == "EO%" || sj2["ywsx"].ToString() == "Eos%")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.ssxlxbbl = sj2["result"].ToString();
                                                    }
                                                    // Neu% accepts only this one spelling.
                                                    if (sj2["ywsx"].ToString() == "Neu%")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.zxxlxbbl = sj2["result"].ToString();
                                                    }
                                                    if (sj2["ywsx"].ToString() == "Cr")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.jg = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    // TSH is stored as a number in cjzxjs.
                                                    if (sj2["ywsx"].ToString() == "TSH")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString())) bsxw.cjzxjs = LabDecimal(sj2["result"].ToString());
                                                    }
                                                    // Same ALT rule as the male branch: above 40 marks
                                                    // zam as "异常", lower values leave zam unchanged.
                                                    if (sj2["ywsx"].ToString() == "ALT")
                                                    {
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString()))
                                                        {
                                                            bsxw.gbzam = LabDecimal(sj2["result"].ToString());
                                                            bsxw.zam_yc = sj2["result"].ToString();
                                                            if (LabDecimal(sj2["result"].ToString()) > 40)
                                                            {
                                                                bsxw.zam = "异常";
                                                            }
                                                        }
                                                    }
                                                    // The IgG and IgM items each follow the exact
                                                    // "阳性"/"+" rule and fill one field each.
                                                    if (sj2["ywsx"].ToString() == "RV-Igg")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.fzbdigg = "阳性";
                                                        else bsxw.fzbdigg = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "CMV-IgG")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.jxbbdigg = "阳性";
                                                        else bsxw.jxbbdigg = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "CMV-IgM")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.jxbbdigm = "阳性";
                                                        else bsxw.jxbbdigm = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "TOXO-IgG")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.gxtigg = "阳性";
                                                        else bsxw.gxtigg = "阴性";
                                                    }
                                                    if (sj2["ywsx"].ToString() == "TOXO-IgM")
                                                    {
                                                        if (sj2["result"].ToString() == "阳性" || sj2["result"].ToString() == "+") bsxw.gxtigm = "阳性";
                                                        else bsxw.gxtigm = "阴性";
                                                    }
                                                    // BC stores its result text and links an image URL
                                                    // taken from the item's url key; the url key must
                                                    // exist, otherwise ToString on null throws and
                                                    // processing stops. An empty result changes neither
                                                    // the record nor the images.
                                                    if (sj2["ywsx"].ToString() == "BC")
                                                    {
                                                        sj_photo_img model = new sj_photo_img();
                                                        // Images are looked up by the owning table name and
                                                        // dybid, quoted with single quotes doubled; the
                                                        // count decides between updating an existing image
                                                        // row and adding a new one.
                                                        List<sj_photo_img> imglist = bSjphotoimg.GetModelFilter(Czy.yhid, " and dyb='sj_solnono_bsxwv' and dybid='" + dybid.ToString().Replace("'", "''") + "'");
                                                        if (!string.IsNullOrEmpty(sj2["result"].ToString()))
                                                        {
                                                            bsxw.bcjcjg = sj2["result"].ToString();
                                                            if (imglist.Count > 0)
                                                            {
                                                                // When images exist, one image row for this table
                                                                // and id is loaded and only its httpurl is replaced.
                                                                model = bSjphotoimg.GetModel(Czy.yhid, "sj_solnono_bsxwv", dybid.ToString());
                                                                if (model != null)
                                                                {
                                                                    model.httpurl = sj2["url"].ToString();
                                                                    bSjphotoimg.Update(model);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (model != null)
                                                                {
                                                                    // A new image row is tied to the record by dyb (the
                                                                    // table name) and dybid, stored with zt 0, the
                                                                    // current time, and imgbase null, so only the URL is
                                                                    // saved, not the image data.
                                                                    model.dybid = dybid.ToString();
                                                                    model.yhid = Czy.yhid;
                                                                    model.dyb = "sj_solnono_bsxwv";
                                                                    model.yhid = Czy.yhid;
                                                                    model.httpurl = sj2["url"].ToString();
                                                                    model.imgbase = null;
                                                                    model.zt = 0;
                                                                    model.last_modified = DateTime.Now;
                                                                    bSjphotoimg.Add(model);
                                                                }
                                                            }
                                                        }
                                                    }

                                                    #endregion
                                                    // The female record is saved after every item, not
                                                    // once at the end, so each item's changes are
                                                    // written before the next item is read; an exception
                                                    // partway through leaves the earlier items saved.
                                                    bSjhjyybsxwv.Update(bsxw);
                                                }
                                            }
                                        }
                                    }
                                }
                                // The write-back key is "SOLNONO" + sqdh + the last four
                                // characters of tmh: sqdh "A100" with tmh "ABC12345" gives
                                // "SOLNONOA1002345". A tmh shorter than four characters makes
                                // Substring throw, which stops all remaining requests.
                                sj_his_writeback hisFy = bSjhiswriteback.GetModel(Czy.yhid, "SOLNONO" + j["sqdh"].ToString() + j["tmh"].ToString().Substring(j["tmh"].ToString().Length - 4));
                                if (hisFy == null)
                                {
                                    hisFy = bSjhiswriteback.GetModel(Czy.yhid, "SOLNONO" + j["sqdh"].ToString() + j["tmh"].ToString().Substring(j["tmh"].ToString().Length - 4));
                                }
                                // Runs for every request, whichever branch ran and even when no
                                // active request row was found, so the entry is marked fetched
                                // regardless of whether results were written.
                                if (hisFy != null)
                                {
                                    // Marks the entry as fetched and stamps the current time, then
                                    // saves it.
                                    hisFy.GetState = true;
                                    hisFy.GetTime = DateTime.Now;
                                    bSjhiswriteback.Update(hisFy);
                                }
                            }
                            // Only the SOLNONO case exists; every other DataType leaves the switch
                            // without any write.
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception ends processing of all later requests; updates already saved for
                // earlier requests and items stay in the database, and the error is logged under
                // this method's name.
                bRzexcption.WriteExcption("Ga_BZ_IO_LisAutoWrite", ex, Czy);
            }
            // The parsed resultData is echoed back as JSON text whether or not anything was
            // written; if parsing failed the caller receives {}.
            return JsonConvert.SerializeObject(jbData);
        }





    }
}
