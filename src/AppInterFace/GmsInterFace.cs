/*
 * Sends text messages through an HTTP SMS gateway configured per unit and records the successful
 * sends. GmsSend reads dwid, yhid and type from the request. For type ywtz it builds one alert to
 * the number held in setting 109042; otherwise it deserializes the gmsList JSON. The unit's first
 * gsm io setting supplies the gateway address, credentials and footer, and httpSend posts each
 * message and normalizes the reply. Errors are logged through bRzexcption and are not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Web;
using JGeneral;
using db;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JDBGeneral;
using dbll;
namespace AppInterFace
{
    public class GmsInterFace
    {
        public static void GmsSend(HttpRequest res)
        {
            loginCzy Czy = new loginCzy();
            string dwid = res["dwid"]; string yhid = res["yhid"]; string type = res["type"];
            Czy.dwid = dwid; Czy.yhid = yhid; Czy.czyid = "io";
            try
            {
                List<gmsObj> gmsarray_ = new List<gmsObj>();
                if (type == "ywtz")
                {
                    // When that setting is empty, no alert is built, the list stays empty and
                    // nothing is sent.
                    string _mobileNumber = bDmxtglxtszlocal.getDqz(yhid, dwid, "109042");
                    if (!string.IsNullOrEmpty(_mobileNumber))
                    {
                        dm_xtgl_dwdm _dwdms = bDmxtgldwdm.GetModel(yhid, dwid);
                        gmsObj _gmsobj = new gmsObj();
                        _gmsobj.mobileNumber = _mobileNumber;
                        // The alert says the unit's interface has been stopped for more than three
                        // days and should be checked.
                        _gmsobj.content = _dwdms.mc + "接口停止超过三天,请及时进行排查";
                        gmsarray_.Add(_gmsobj);
                    }
                }
                else
                {
                    // A missing or malformed gmsList throws here and is logged by the catch below.
                    gmsarray_ = JsonConvert.DeserializeObject<List<gmsObj>>(res["gmsList"]);
                }
                if (gmsarray_.Count > 0)
                {
                    List<dm_xtgl_iosetting> settings = bDmxtgliosetting.GetModelFilter(yhid, " and dwid='" + EscapeSqlLiteral(dwid) + "' and ioprop='gsm'");
                    if (settings.Count > 0)
                    {
                        // A non-empty qtsm replaces the default footer, and the footer is appended
                        // directly to each message's content.
                        string footword = string.IsNullOrEmpty(settings[0].qtsm) ? "【示例平台】" : settings[0].qtsm;
                        foreach (gmsObj obj in gmsarray_)
                        {
                            Dictionary<string, string> dictionary = new Dictionary<string, string>() {
                        { "mobile", obj.mobileNumber },
                        { "content",obj.content+ footword},
                        { "sendTime", "" } };
                            JObject gmsretobj = httpSend(settings[0], dictionary);
                            // A successful send is written back through proc_messageSend_writeBack
                            // only when it has both key and dyb; messages without them are sent
                            // but not recorded.
                            if (gmsretobj["statusCode"].ToString() == StatusCode._200)
                            {
                                if (!string.IsNullOrEmpty(obj.key) && !string.IsNullOrEmpty(obj.dyb))
                                {
                                    DbHelper.ExecuteSql("exec " + DbHelper._WS + ".dbo.proc_messageSend_writeBack '" + EscapeSqlLiteral(obj.key) + "','" + EscapeSqlLiteral(obj.dyb) + "'");
                                }
                            }
                        }
                    }
                    else
                    {
                        bRzexcption.WriteExcption("GmsSend", new Exception("没有找到短信接口地址"), Czy);
                    }
                }
            }
            catch (Exception ex)
            {
                bRzexcption.WriteExcption("GmsSend", ex, Czy);
            }
        }
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes, so a'b becomes a''b, and passes null through as null.
            return value == null ? null : value.Replace("'", "''");
        }
        private static JObject httpSend(dm_xtgl_iosetting setting, Dictionary<string, string> _idc)
        {
            JObject jobj = new JObject();
            try
            {
                // Adds the gateway fields to the caller's dictionary. If a key is already present,
                // Add throws and the catch turns that into a 400 result with the exception
                // message.
                _idc.Add("action", "send");
                _idc.Add("userid", "YOUR_SMS_USERID");
                _idc.Add("account", setting.iouser);
                _idc.Add("password", setting.iostoken);
                string realValue = HttpHelper.HttpPost(setting.ioaddress, _idc);
                if (!string.IsNullOrEmpty(realValue))
                {
                    JObject gsmobj = JObject.Parse(realValue);
                    // Only a returnstatus of exactly Success counts as 200, and the other reply
                    // fields become null when absent. A reply that is not valid JSON or lacks
                    // returnstatus ends up in the catch.
                    jobj.Add("statusCode", gsmobj["returnstatus"].ToString() == "Success" ? StatusCode._200 : StatusCode._400);
                    jobj.Add("message", gsmobj["message"]?.ToString());
                    jobj.Add("remainpoint", gsmobj["remainpoint"]?.ToString());
                    jobj.Add("taskID", gsmobj["taskID"]?.ToString());
                    jobj.Add("successCounts", gsmobj["successCounts"]?.ToString());
                }
                else
                {
                    jobj.Add("statusCode", StatusCode._400);
                    jobj.Add("message", "返回结果为空");
                }
            }
            catch (Exception ex)
            {
                jobj.Add("statusCode", StatusCode._400);
                jobj.Add("message", ex.Message);
            }
            return jobj;
        }

    }
}
