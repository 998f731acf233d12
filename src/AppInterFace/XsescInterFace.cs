/*
 * Builds request descriptors for configured http interfaces and records screening data on
 * sj_xsesc_syxk rows. writeJbzlxx and uploadSyxkxx look up a setting for the operator's yhid and
 * dwid through ioSettingLoad. When a setting matches, they wrap the caller's method, type and
 * sqlList together with that setting's address into one JSON object. writeBackJbsj and
 * writeLoadResult read HTTP request fields, find rows by bh for the given yhid, update them, and
 * answer with a status and message envelope from JString.CallBackCode. httpSend merges setting
 * fields into a form dictionary, posts it, and turns any failure into a statusCode/message object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using System.Web;
using JGeneral;
using db;
using dbll;
using JDBGeneral;
using eroStandComm;

namespace AppInterFace
{
    public class XsescInterFace
    {
        /// <summary>
        /// Returns the JSON object text, or an empty string when no setting matches or any step
        /// throws; strMsg carries the outcome text either way.
        /// </summary>
        public static string writeJbzlxx(loginCzy Czy,JObject sql, out string strMsg)
        {
            string strCode = StatusCode._400;
            strMsg = string.Empty;
            StringBuilder _json = new StringBuilder();
            try
            {
                dm_xtgl_iosetting ioSetting = ioSettingLoad(Czy, "http", "XsescWrite", "新筛数据写入回写接口");
                if (ioSetting != null)
                {
                    strCode = StatusCode._200;
                    strMsg = "数据传成功";
                    // The values are inserted as they are, without escaping, so sqlList must
                    // already be JSON text. A missing method, type or sqlList key gives a null
                    // token, which throws and leaves the result empty.
                    _json.AppendFormat("{{\"method\":\"{0}\",\"type\":\"{1}\",\"api\":\"{2}\",\"sqlList\":{3}}},",
                        sql["method"].ToString(),
                        sql["type"].ToString(),
                        ioSetting.ioaddress,
                        sql["sqlList"].ToString());
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            // Trimming removes the comma written after the closing brace; with nothing appended
            // the result is "".
            return _json.ToString().TrimEnd(',');
        }
        /// <summary>
        /// Marks each listed record as sent by setting fszt to "1". If no bh finds a record, the
        /// code stays 400 with an empty message. The data field is always empty.
        /// </summary>
        public static string writeBackJbsj(HttpRequest res)
        {
            string strCode = StatusCode._400;
            string strMsg = string.Empty;
            StringBuilder _json = new StringBuilder();
            try
            {
                string keyValue = res["keyValue"];
                string yhid = res["yhid"];
                if (!string.IsNullOrEmpty(keyValue))
                {
                    // keyValue "A01,A02" gives two lookups; "A01,,A02" also passes an empty bh to
                    // GetModel.
                    string[] arrBhList = keyValue.Split(',');
                    ArrayList arrSql = new ArrayList();
                    foreach (string bh in arrBhList)
                    {
                        sj_xsesc_syxk model = bSjxsescsyxk.GetModel(yhid, bh);
                        if (model != null)
                        {
                            model.fszt = "1";
                            strMsg = "数据发送状态回写成功！";
                            strCode = StatusCode._200;
                            arrSql.Add(bSjxsescsyxk.UpdateSql(model));
                        }
                    }
                    if (arrSql.Count > 0)
                    {
                        // The updates run only after the loop has finished, so an exception during
                        // any lookup means none of them are executed.
                        JDBGeneral.DbHelper.ExecuteSqlTran(arrSql);
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <returns></returns>
        public static string uploadSyxkxx(loginCzy Czy,JObject sql, out string strMsg)
        {
            string strCode = StatusCode._400;
            strMsg = string.Empty;
            StringBuilder _json = new StringBuilder();
            try
            {
                dm_xtgl_iosetting ioSetting = ioSettingLoad(Czy, "http", "XsescUpload", "新筛数据提取回写接口");
                if (ioSetting != null)
                {
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.AppendFormat("{{\"method\":\"{0}\",\"type\":\"{1}\",\"api\":\"{2}\",\"sqlList\":{3}}},",
                        sql["method"].ToString(),
                        sql["type"].ToString(),
                        ioSetting.ioaddress,
                        sql["sqlList"].ToString());
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return _json.ToString().TrimEnd(',');
        }
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        public static string writeLoadResult(HttpRequest res)
        {
            // datalist must be a JSON array of objects that carry A1 (the bh), C4 (the item name)
            // and C6 (the value). A missing or non-array datalist, or a non-numeric C6, ends in
            // the catch. Rows already updated by separate ExecuteSql calls stay written.
            string strCode = StatusCode._400;
            string strMsg = string.Empty;
            StringBuilder _json = new StringBuilder();
            try
            {
                ArrayList dataList = new ArrayList();
                string datalist = res["datalist"];
                string yhid = res["yhid"];
                JArray jsonArray = (JArray)JsonConvert.DeserializeObject(datalist);
                if (jsonArray.Count > 0)
                {
                    foreach (JToken data in jsonArray)
                    {
                        // Only a row with zt=0 and a null shys is taken. Single quotes in A1 are
                        // doubled so the bh stays inside the SQL literal.
                        object bh = DbHelper.GetSingle("select top 1 syid from " + DbHelper._FN + ".dbo.sj_xsesc_syxk where zt=0 and shys is null and bh='" + data["A1"].ToString().Replace("'", "''") + "'");
                        if (bh != null)
                        {
                            sj_xsesc_syxk syModel = bSjxsescsyxk.GetModel(yhid, bh.ToString());
                            if (syModel != null)
                            {
                                // Only the exact C4 texts "Neonatal hTSH" and "PKU" update a
                                // value. Any other item goes straight to the combined check.
                                if (data["C4"].ToString() == "Neonatal hTSH")
                                {
                                    string ch_jg = string.Empty;
                                    if (!string.IsNullOrEmpty(data["C6"].ToString()))
                                    {
                                        // An empty C6 leaves ch as loaded. For example, C6 "9.5"
                                        // sets ch to 9.5, which is 8 or more, so the first label
                                        // is stored; "7.9" gets the second label.
                                        syModel.ch = Convert.ToDecimal(data["C6"].ToString());
                                        if (Convert.ToDouble(syModel.ch) >= 8)
                                            ch_jg = "阳性";
                                        else
                                            ch_jg = "阴性";
                                        //开始回写
                                        DbHelper.ExecuteSql("update " + DbHelper._FN + ".dbo.sj_xsesc_syxk set ch='" + Convert.ToDecimal(data["C6"].ToString()).ToString() + "',ch_jg='" + ch_jg + "' where syid='" + bh.ToString() + "' and zt=0 ");
                                    }
                                }
                                if (data["C4"].ToString() == "PKU")
                                {
                                    string pku_jg = string.Empty;
                                    if (!string.IsNullOrEmpty(data["C6"].ToString()))
                                    {
                                        // The threshold here is 1.8. For example, "2.0" gets the
                                        // first label and "1.5" gets the second.
                                        syModel.pku = Convert.ToDecimal(data["C6"].ToString());
                                        if (Convert.ToDouble(syModel.pku) >= 1.8)
                                            pku_jg = "阳性";
                                        else
                                            pku_jg = "阴性";
                                        //开始回写
                                        DbHelper.ExecuteSql("update " + DbHelper._FN + ".dbo.sj_xsesc_syxk set pku='" + Convert.ToDecimal(data["C6"].ToString()).ToString() + "',pku_jg='" + pku_jg + "' where syid='" + bh.ToString() + "' and zt=0 ");
                                    }
                                }
                                //综合判断结论
                                if (syModel.pku != DefaultValue.DefaultValueForDecimal && syModel.ch != DefaultValue.DefaultValueForDecimal)
                                {
                                    string jcjl = string.Empty;
                                    // Either value at or above its threshold is enough. For
                                    // example, pku 2.0 with ch 5 gives the recall label, while pku
                                    // 1.0 with ch 5 gives the normal one.
                                    if (Convert.ToDouble(syModel.pku) >= 1.8 || Convert.ToDouble(syModel.ch) >= 8)
                                    {
                                        jcjl = "召回复查";
                                    }
                                    else
                                    {
                                        jcjl = "正常";
                                    }
                                    DbHelper.ExecuteSql("update " + DbHelper._FN + ".dbo.sj_xsesc_syxk set jcjl='" + jcjl + "' where syid='" + bh.ToString() + "' and zt=0 ");
                                }
                            }
                        }
                    }
                }
                // The success code is set after the loop even when the array was empty or no bh
                // matched a row.
                strMsg = "数据回写成功！";
                strCode = StatusCode._200;
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message);
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 载入接口设置相关
        /// </summary>
        /// <param name="Czy"></param>
        /// <param name="iotype"></param>
        /// <param name="ioprop"></param>
        /// <param name="ioname"></param>
        /// <returns></returns>
        private static dm_xtgl_iosetting ioSettingLoad(loginCzy Czy, string iotype, string ioprop, string ioname)
        {
            // Returns the first matching setting, or null when none matches. A null Czy or a
            // failed query throws to the caller, whose own catch then sets strMsg.
            dm_xtgl_iosetting ioSetting = null;
            try
            {
                // ioname is matched as a substring through LIKE, so any setting whose name
                // contains it qualifies. When several match, the list order decides which one is
                // used.
                List<dm_xtgl_iosetting> _list = bDmxtgliosetting.GetModelFilter(Czy.yhid, " and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and iotype='" + iotype + "' and ioprop='" + ioprop + "' and ioname like '%" + ioname + "%'");
                if (_list.Count > 0)
                {
                    ioSetting = _list[0];
                }
            }
            catch (Exception)
            {
                throw;
            }
            return ioSetting;
        }
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="setting"></param>
        /// <param name="_idc"></param>
        /// <returns></returns>
        private static JObject httpSend(dm_xtgl_iosetting setting, Dictionary<string, string> _idc)
        {
            // The keys are added to the caller's dictionary itself. Dictionary.Add throws if a key
            // such as ioaddress is already present, and that exception ends up in the 400 result.
            JObject sbackJson = new JObject();
            try
            {
                _idc.Add("ioaddress", setting.ioaddress);
                _idc.Add("iotype", setting.iotype);
                _idc.Add("ioprop", setting.ioprop);
                // The user, token, database name and table name are sent only when set, so the
                // receiver must treat them as optional.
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
                string backJsonStr = JGeneral.HttpHelper.HttpPost(setting.ioaddress, _idc);
                // An empty response returns an empty JObject with no statusCode. A non-JSON
                // response makes Parse throw, which gives the 400 object.
                if (!string.IsNullOrEmpty(backJsonStr))
                {
                    sbackJson = JObject.Parse(backJsonStr);
                }
            }
            catch (Exception ex)
            {
                // sbackJson is still the empty object here, because it is replaced only after a
                // successful parse, so these two Adds do not collide with parsed keys.
                sbackJson.Add("statusCode", StatusCode._400);
                sbackJson.Add("message", ex.Message);
            }
            return sbackJson;
        }
    }
}
