/*
 * Handles a POST whose body is a JSON array of discharge records from the hospital HIS and turns
 * each record into a maternal health record plus follow-up appointments. For each item whose
 * keyValue has not yet succeeded in this request, it looks for a recent delivery registration for
 * the same ID card and hospital. If none exists, PatienLHInfoWriteModel builds the patient record,
 * a 42-day postpartum appointment is added, and a 180-day follow-up is added when prenatal
 * diagnosis records exist. These inserts and the HIS write-back procedure run in one transaction,
 * while audit log statements run later on a background task. If a registration already exists,
 * only the write-back runs, and the JSON reply reports the outcome of the last item handled.
 */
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
    /// <summary>
    /// 患者信息写入医院HIS
    /// </summary>
    public partial class BzInterFace
    {
        /// <summary>
        /// 患者信息写入医院HIS
        /// </summary>
        /// <param name="res">请求对象</param>
        public static String PatienLHInfoWrite(HttpRequest res)
        {
            // Holds only statusCode and message, filled once after the loop.
            JObject json = new JObject();//声明返回的JSOn格式对象
            // Starts at 400, so an empty array or one whose items are all skipped returns 400 with
            // an empty message.
            var code = JGeneral.StatusCode._400;//状态码
            String message = string.Empty;//返回信息
            // Keys are "keyValue_" plus the item's keyValue; an entry is added only after that
            // item's transaction commits, so a repeat later in the same array is skipped.
            Dictionary<string, string> listKeyValue = new Dictionary<string, string>();
            try
            {
                //获取Post请求传入的JSON字符串===============================================================开始
                string json_string = "[]";
                using (StreamReader reader = new StreamReader(res.InputStream))
                {
                    json_string = reader.ReadToEnd();
                }
                // An exact comparison: only the literal text "[]" skips parsing, and any other
                // body goes to JArray.Parse.
                if (json_string != "[]")
                {
                    JArray jArray = JArray.Parse(json_string);
                    foreach (JObject item in jArray)
                    {
                        bool isNew = false;
                        // A missing keyValue throws here, which the outer catch turns into a 400
                        // that ends processing of the remaining items.
                        string keyValue = item["keyValue"].ToString();
                        // An empty dictionary is treated as new directly; otherwise the prefixed
                        // key must be absent.
                        if (listKeyValue.Count == 0)
                        {
                            isNew = true;
                        }
                        else if (!listKeyValue.ContainsKey("keyValue_" + keyValue))
                        {
                            isNew = true;
                        }
                        if (isNew)
                        {
                            string yhid = item["yhid"].ToString();//医院ID
                            string dwid = item["dwid"].ToString();//单位ID
                            string idCard = item["idCard"].ToString();//身份证
                            //维护登录账号信息===================================================
                            db.loginCzy Czy = new db.loginCzy();
                            Czy.yhid = yhid;
                            Czy.dwid = dwid;
                            Czy.ryid = "ifs";
                            Czy.xm = "ifs";
                            Czy.czyid = "ifs";
                            //写入妇幼体检报告===================================================
                            ArrayList alInserSql = new ArrayList();//要执行的sql语句
                            ArrayList alRzyw = new ArrayList();//日志语句
                            // Finds an existing active delivery registration (zt=0, ckdj=1) for
                            // this ID card at this unit dated no earlier than three months before
                            // item["fmsj"]; quotes in the ID card and unit ID are doubled before
                            // being put into the SQL text.
                            var modelCount = dbll.bSjycfjbzl.GetModelFilter(Czy.yhid, " and sfz_hm='" + idCard.Replace("'", "''") + "' and jdyyid='" + dwid.Replace("'", "''") + "' and jdrq>='" + Convert.ToDateTime(item["fmsj"]).AddMonths(-3) + "' and zt=0 and ckdj=1 order by jdrq desc");
                            if (modelCount.Count<1)
                            {
                                //返回孕产妇ID对象
                                var modelJbzl = PatienLHInfoWriteModel(yhid, dwid, idCard, Czy, item, alInserSql, alRzyw);
                                //写入产后42天预约
                                db.sj_fybj_yytz modelYY = new db.sj_fybj_yytz();
                                modelYY.yhid = yhid;
                                modelYY.yyid = JDBGeneral.JImportData.GetTableid(dwid);
                                modelYY.dyb = "sj_ycf_jbzl";
                                modelYY.dybid = modelJbzl.ycfid;

                                modelYY.yyfl = "产后42天检查";
                                modelYY.daid = modelJbzl.ycfid;
                                modelYY.yd = false;
                                modelYY.gb = false;
                                modelYY.send = false;
                                modelYY.gq = false;
                                modelYY.dwid = dwid;
                                modelYY.zt = 0;

                                // The due date is counted from the registered delivery date, not
                                // from fmsj; a delivery on a Monday gives a due date six weeks
                                // later, also a Monday.
                                modelYY.yyrq = modelJbzl.ckdj_fmrq.AddDays(42);
                                modelYY.yyrq_sj = "上午";
                                try
                                {
                                    // DayOfWeek.ToString("d") yields the numeric form, from "0"
                                    // for Sunday through "6" for Saturday, so a Wednesday is
                                    // stored as 3; if conversion fails, the field is left at its
                                    // default.
                                    modelYY.yyrq_xqi = Convert.ToByte(modelYY.yyrq.DayOfWeek.ToString("d"));
                                }
                                catch (Exception)
                                {
                                }

                                modelYY.yyrq_sd = "产后";
                                modelYY.yyrq_sd_value = "42";
                                modelYY.yyrq_sd_unit = "天";
                                modelYY.yyrq_jgts = 42;

                                modelYY.wxts = "";
                                modelYY.xxtx = true;

                                // The reminder text embeds the patient's name, the formatted due
                                // date and the registering hospital.
                                modelYY.yylr = modelJbzl.xm + "您好!为了您和宝宝健康，请您于" + modelYY.yyrq.ToString("yyyy年MM月dd日") + "到" + modelJbzl.jdyy + "产科门诊进行产后42天检查。";
                                modelYY.last_modified = DateTime.Now;

                                alInserSql.Add(dbll.bSjfybjyytz.AddSql(modelYY));
                                alRzyw.Add(dbll.bRzsjfybjyytz.WrieteRzSql(modelYY, Czy, "add", "出院登记生成产后42天预约"));

                                //查询产前诊断
                                var modelCSCZ = dbll.bSjycfcscz.GetModelFilter(Czy.yhid, " and ycfid='" + modelJbzl.ycfid + "' and zdlb='产前诊断'");
                                if (modelCSCZ.Count > 0)
                                {
                                    //写入产后-产前诊断随访
                                    modelYY = new db.sj_fybj_yytz();
                                    modelYY.yhid = Czy.yhid;
                                    modelYY.yyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    modelYY.dyb = "sj_ycf_jbzl";
                                    modelYY.dybid = modelJbzl.ycfid;

                                    modelYY.yyfl = "产筛产诊随访";
                                    modelYY.daid = modelJbzl.ycfid;
                                    modelYY.yd = false;
                                    modelYY.gb = false;
                                    modelYY.send = false;
                                    modelYY.gq = false;
                                    modelYY.dwid = Czy.dwid;
                                    modelYY.zt = 0;

                                    // Set 180 days after delivery, matching the "半年内" wording of
                                    // the message below.
                                    modelYY.yyrq = modelJbzl.ckdj_fmrq.AddDays(180);
                                    modelYY.yyrq_sj = "上午";
                                    try
                                    {
                                        modelYY.yyrq_xqi = Convert.ToByte(modelYY.yyrq.DayOfWeek.ToString("d"));
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    modelYY.yyrq_sd = "产后";
                                    modelYY.yyrq_sd_value = "180";
                                    modelYY.yyrq_sd_unit = "天";

                                    modelYY.wxts = "";
                                    modelYY.xxtx = true;

                                    modelYY.yylr = modelJbzl.xm + "您好!宝宝出生半年内，近期我们会对您的宝宝的健康情况进行电话随访，打扰之处敬请原谅并保持电话畅通，谢谢合作。";
                                    modelYY.last_modified = DateTime.Now;

                                    alInserSql.Add(dbll.bSjfybjyytz.AddSql(modelYY));
                                    alRzyw.Add(dbll.bRzsjfybjyytz.WrieteRzSql(modelYY, Czy, "add", "出院登记生成产后产前诊断随访"));
                                }

                                // Always true on this path, because the 42-day appointment insert
                                // has just been added.
                                if (alInserSql.Count > 0)
                                {
                                    string backid = item["backid"].ToString();//回写ID
                                    // The write-back procedure is appended last so it commits or
                                    // rolls back together with the business inserts; a failure
                                    // means HIS is not told the record was consumed.
                                    alInserSql.Add("exec " + JDBGeneral.DbHelper._HIS + ".dbo.proc_his_writeBack_finish '" + yhid.Replace("'", "''") + "','" + backid.Replace("'", "''") + "','" + dwid.Replace("'", "''") + "'");

                                    // If this throws, the key is not recorded and the catch below
                                    // sets 400.
                                    JDBGeneral.DbHelper.ExecuteSqlTran(alInserSql);//保存业务数据
                                    code = JGeneral.StatusCode._200;
                                    message = "数据提交成功";
                                    listKeyValue.Add("keyValue_" + keyValue, keyValue);
                                }

                                if (alRzyw.Count > 0)
                                {
                                    //开启独立线程，执行日志
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(alRzyw);
                                        }
                                        catch (Exception ex)
                                        {
                                            dbll.bRzexcption.WriteExcption("PatienLHInfoWrite", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }else
                            {
                                // The record already exists, so HIS is only told the item is
                                // finished; the key is not recorded, and a repeat keyValue later
                                // in the array calls the write-back again.
                                string backid = item["backid"].ToString();//回写ID
                                JDBGeneral.DbHelper.ExecuteSql("exec " + JDBGeneral.DbHelper._HIS + ".dbo.proc_his_writeBack_finish '" + yhid.Replace("'", "''") + "','" + backid.Replace("'", "''") + "','" + dwid.Replace("'", "''") + "'");
                                code = JGeneral.StatusCode._200;
                                message = "数据提交成功";
                            }

                        }
                    }
                }
                //获取Post请求传入的JSON字符串===============================================================结束
            }
            catch (Exception ex)
            {
                // Items committed before the failure stay committed; the message is the exception
                // text.
                code = JGeneral.StatusCode._400;
                message = ex.Message;
            }
            // Reflects the last item processed: an earlier success is not reported separately from
            // later ones.
            json.Add("statusCode", code);
            json.Add("message", message);
            return JsonConvert.SerializeObject(json);
        }

    }
}
