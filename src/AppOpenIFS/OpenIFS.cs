/*
 * Builds a JSON notice from a visit record and an order record, then passes it with the visit's
 * daid and kind to Bz_WeChateMessageSend, acting as an operator built from the visit's yhid and
 * dwid.
 */
using System;
using Newtonsoft.Json.Linq;
using db;

namespace AppOpenIFS
{
    public class OpenIFS
    {
        /// <summary>
        /// 报告、处方就绪通知: through the unit's message-push interface (ioprop 'WxMsgPush'); nothing when none is configured
        /// </summary>
        public static void MessageInfoSend(sj_fybj_jzjl jzjl, sj_fybj_yzjl yzjl, string kind)
        {
            // Any exception while building or sending is caught and dropped, so a failed notice
            // never reaches the caller.
            try
            {
                loginCzy Czy = new loginCzy { yhid = jzjl.yhid, dwid = jzjl.dwid };
                JObject info = new JObject { { "jzid", jzjl.jzid }, { "patientid", jzjl.patientid }, { "yzid", yzjl.yzid }, { "yzmc", yzjl.yzmc }, { "title", kind } };
                AppInterFace.BzInterFace.Bz_WeChateMessageSend(Czy, jzjl.daid, kind, info);
            }
            catch (Exception)
            {
            }
        }
    }
}
