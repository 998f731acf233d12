/*
 * Derives profile tags for each archive record of a user and unit, and queues inserts for the tags
 * that are not yet stored. SetTags reads a JSON list of property rules from JSON\props.json under
 * the application base. It loads base records and their parameter rows through two calls to
 * proc_fyjk_szzcdata, then adds computed sex, age, gestational-week and postpartum-day rows to
 * each record's parameters. parameCheck and parameValueCheck test one rule against the rows of one
 * code, and GetAge supplies the year, month and day differences. Every insert statement goes into
 * one list that is passed to ExecuteSqlTran at the end, after all records are processed.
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
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Runtime.Serialization;
using System.Security.Policy;
using System.Web;

namespace AppInterFace
{
    public partial class BzInterFace
    {
        public static void SetTags(string yhid, string dwid)
        {
            try
            {
                // The rule file must exist, because ReadAllText throws otherwise and the outer
                // catch wraps that error. An empty file reaches the else branch and throws the
                // invalid-property-set error instead.
                string jsonPath = System.AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"\JSON\props.json";
                string jsonText = File.ReadAllText(jsonPath);
                // Keyed by grid and shared by all records in this call, so a newly created props
                // row is queued for insert at most once per grid.
                Dictionary<string, sj_gaxx_props> gaprops = new Dictionary<string, sj_gaxx_props>();
                if (!string.IsNullOrEmpty(jsonText))
                {
                    JArray properties = JArray.Parse(jsonText);
                    // Each 'gaxx' row supplies the gaid, grid, yhid, xb, csrq, tsrq, mcyj, fmrq,
                    // lxdh and gadyb columns read below. The 'params' result holds gaid, code,
                    // value and unit rows, and the rules are matched against these.
                    DataTable dtBaseInfo_ = DbHelper.Query("exec " + DbHelper._WX + ".dbo.proc_fyjk_szzcdata 'gaxx','" + EscapeSqlLiteral(yhid) + "','" + EscapeSqlLiteral(dwid) + "'").Tables[0];
                    dtBaseInfo_.Dispose();
                    DataTable dtParmars = DbHelper.Query("exec " + DbHelper._WX + ".dbo.proc_fyjk_szzcdata 'params','" + EscapeSqlLiteral(yhid) + "','" + EscapeSqlLiteral(dwid) + "'").Tables[0];
                    dtParmars.Dispose();
                    ArrayList sqlList = new ArrayList();
                    foreach (DataRow dr in dtBaseInfo_.Rows)
                    {
                        //添加基础属性 性别 年龄 
                        string gaid = dr["gaid"].ToString();
                        string sex = dr["xb"].ToString();
                        // Records without a birth date are skipped entirely, so they get no age
                        // parameters and no tags.
                        if (string.IsNullOrEmpty(dr["csrq"].ToString()))
                        {
                            continue;
                        }
                        DateTime csrq = Convert.ToDateTime(dr["csrq"].ToString());
                        string tsrq = dr["tsrq"].ToString();
                        AgeInfo birthAge = BzInterFace.GetAge(csrq, DateTime.Now);
                        // Starts from this record's stored parameters. The computed rows below are
                        // created with NewRow but not added to dtParmars, so they exist only in
                        // this list.
                        List<DataRow> tempparams = dtParmars.Select("gaid='" + gaid + "'").ToList();
                        DataRow dataRow = dtParmars.NewRow();
                        dataRow["gaid"] = dr["gaid"].ToString();
                        dataRow["code"] = "xb";
                        dataRow["value"] = sex;
                        dataRow["unit"] = string.Empty;
                        tempparams.Add(dataRow);
                        // Age is stored in the coarsest fitting unit: more than 72 months gives
                        // years, 1 to 72 months gives months, and otherwise days. For example, 7
                        // years 2 months is 86 months and gives 7 'year'; 5 years 3 months gives
                        // 63 'month'; 20 days old gives 20 'day'. Age rules must use the same unit
                        // to match.
                        int totalMonths = birthAge.year * 12 + birthAge.month;
                        dataRow = dtParmars.NewRow();
                        dataRow["gaid"] = dr["gaid"].ToString();
                        dataRow["code"] = "age";
                        dataRow["value"] = totalMonths > 72 ? birthAge.year : totalMonths > 0 ? totalMonths : birthAge.day;
                        dataRow["unit"] = totalMonths > 72 ? "year" : totalMonths > 0 ? "month" : "day";
                        tempparams.Add(dataRow);
                        //孕产妇基础属性
                        if (tsrq == "孕妇" || tsrq == "产妇")
                        {
                            //添加孕产妇基础属性 孕周 产后天数
                            if (dr["tsrq"].ToString() == "孕妇")
                            {
                                if (!(dr["mcyj"] is DBNull))
                                {
                                    DateTime mcyj = Convert.ToDateTime(dr["mcyj"].ToString());
                                    AgeInfo gravidityWeek = BzInterFace.GetAge(mcyj, DateTime.Now);
                                    if (gravidityWeek != null)
                                    {
                                        // Approximates elapsed days with 365-day years and 30-day
                                        // months, then divides by 7 with integer division. For
                                        // example, 3 months 10 days is 100 days, which gives week
                                        // 14. A result of 42 or more adds no row.
                                        int week = ((gravidityWeek.year * 365 + gravidityWeek.month * 30 + gravidityWeek.day) / 7);
                                        if (week < 42)
                                        {
                                            dataRow = dtParmars.NewRow();
                                            dataRow["gaid"] = dr["gaid"].ToString();
                                            dataRow["code"] = "gweek";
                                            dataRow["value"] = week;
                                            dataRow["unit"] = "week";
                                            tempparams.Add(dataRow);
                                        }
                                    }
                                }
                            }
                            else if (dr["tsrq"].ToString() == "产妇")
                            {
                                if (!(dr["fmrq"] is DBNull))
                                {
                                    DateTime fmrq = Convert.ToDateTime(dr["fmrq"].ToString());
                                    AgeInfo postday = BzInterFace.GetAge(fmrq, DateTime.Now);
                                    if (postday != null)
                                    {
                                        // Uses the same day approximation as the gestational week.
                                        // For example, 1 month 5 days gives 35, and only values
                                        // below 60 add a postday row.
                                        int day = (postday.year * 365 + postday.month * 30 + postday.day);
                                        if (day < 60)
                                        {
                                            dataRow = dtParmars.NewRow();
                                            dataRow["gaid"] = dr["gaid"].ToString();
                                            dataRow["code"] = "postday";
                                            dataRow["value"] = day;
                                            dataRow["unit"] = "day";
                                            tempparams.Add(dataRow);
                                        }
                                    }
                                }
                            }
                        }
                        // Groups the rows by code so that each code's rules are checked against
                        // all values of that code.
                        var dr_groupbycode = tempparams.GroupBy(p => p["code"].ToString()).Select(p => new
                        {
                            code = p.Key,
                            pars = p.ToList()
                        }).ToList();

                        // Hits are keyed by the rule's dm, so the first matching rule with a given
                        // dm wins and later rules with the same dm are ignored.
                        Dictionary<string, JObject> hitprops = new Dictionary<string, JObject>();
                        foreach (var codeGroup in dr_groupbycode)
                        {
                            string code = codeGroup.code;
                            // Ordinary rules act independently: each one that matches any row of
                            // this code adds its own dm.
                            var bzprops = properties.Where(x => x["code"].ToString() == code && !Convert.ToBoolean(x["isgroup"])).ToList();
                            if (bzprops.Count > 0)
                            {
                                foreach (var bzprop in bzprops)
                                {
                                    List<DataRow> drlist = tempparams.Where(x => x["code"].ToString() == code).ToList();
                                    if (parameCheck(bzprop, drlist))
                                    {
                                        if (!hitprops.Any(x => x.Key == bzprop["dm"].ToString()))
                                        {
                                            hitprops.Add(bzprop["dm"].ToString(), (JObject)bzprop);
                                        }
                                    }
                                }
                            }
                            // Group rules with this code act as one combined condition. All of
                            // them must pass, and only the first rule's dm and object are
                            // recorded. For example, age gtoe 18 'year' and age lt 60 'year', both
                            // flagged isgroup, hit only for ages 18 through 59.
                            bzprops = properties.Where(x => x["code"].ToString() == code && Convert.ToBoolean(x["isgroup"])).ToList();
                            if (bzprops.Count > 0)
                            {
                                bool fg = true;
                                foreach (var bzprop in bzprops)
                                {
                                    List<DataRow> drlist = tempparams.Where(x => x["code"].ToString() == code).ToList();
                                    if (!parameCheck(bzprop, drlist))
                                    {
                                        fg = false;
                                        break;
                                    }
                                }
                                if (fg)
                                {
                                    if (!hitprops.Any(x => x.Key == bzprops[0]["dm"].ToString()))
                                    {
                                        hitprops.Add(bzprops[0]["dm"].ToString(), (JObject)bzprops[0]);
                                    }
                                }
                            }
                        }
                        // Records with no matching rule produce no SQL.
                        if (hitprops.Count > 0)
                        {
                            //添加档案新属性
                            sj_gaxx_props galxxprops = bSjgaxxprops.GetModel(dr["yhid"].ToString(), dr["grid"].ToString());
                            bool addProps = galxxprops == null;
                            if (galxxprops == null)
                            {
                                galxxprops = new sj_gaxx_props();
                                galxxprops.yhid = dr["yhid"].ToString();
                                galxxprops.grid = dr["grid"] == null ? galxxprops.grid : Convert.ToString(dr["grid"]);
                                galxxprops.galxdh = dr["lxdh"] == null ? galxxprops.galxdh : Convert.ToString(dr["lxdh"]);
                                galxxprops.ty = 0;
                                galxxprops.zt = 0;
                                galxxprops.last_modified = DateTime.Now;
                            }
                            // Queues the insert only when the row did not exist and no earlier
                            // record in this call has already queued one for the same grid.
                            if (addProps && !gaprops.Any(x => x.Key == dr["grid"].ToString()))
                            {
                                sqlList.Add(bSjgaxxprops.AddSql(galxxprops));
                                gaprops.Add(dr["grid"].ToString(), galxxprops);
                            }
                            //使用新的 最新的属性
                            foreach (KeyValuePair<string, JObject> hitprop in hitprops)
                            {
                                string ts = hitprop.Value["tsqt"].ToString();
                                // The default expiry is 70 years ahead. When the rule's tsqt names
                                // the postpartum, pregnant or child group and the matching date is
                                // present, expiry is instead 42 days after fmrq, 280 days after
                                // mcyj, or 12 years after csrq.
                                DateTime exptime = DateTime.Now.AddYears(70);
                                if (ts == "产妇")
                                {
                                    if (!(dr["fmrq"] is DBNull))
                                    {
                                        if (!string.IsNullOrEmpty(dr["fmrq"].ToString()))
                                        {
                                            exptime = Convert.ToDateTime(dr["fmrq"].ToString()).AddDays(42d);
                                        }
                                    }

                                }
                                else if (ts == "孕妇")
                                {
                                    if (!(dr["mcyj"] is DBNull))
                                    {
                                        if (!string.IsNullOrEmpty(dr["mcyj"].ToString()))
                                        {
                                            exptime = Convert.ToDateTime(dr["mcyj"].ToString()).AddDays(280d);
                                        }
                                    }

                                }
                                else if (ts == "儿童")
                                {
                                    if (!(dr["csrq"] is DBNull))
                                    {
                                        if (!string.IsNullOrEmpty(dr["csrq"].ToString()))
                                        {
                                            exptime = Convert.ToDateTime(dr["csrq"].ToString()).AddYears(12);
                                        }
                                    }
                                }

                                // Skips the insert when a tag with the same grid, gaid and dm is
                                // already stored.
                                List<sj_gaxx_props_tags> selprops = bSjgaxxpropstags.GetModelFilter(galxxprops.yhid, " and grid='" + EscapeSqlLiteral(galxxprops.grid) + "' and gaid='" + EscapeSqlLiteral(dr["gaid"].ToString()) + "' and dm='" + EscapeSqlLiteral(hitprop.Value["dm"].ToString()) + "'");
                                if (selprops.Count == 0)
                                {
                                    sj_gaxx_props_tags tag = new sj_gaxx_props_tags();
                                    tag.yhid = galxxprops.yhid;
                                    // Each tag gets a fresh 32-character hex id without hyphens
                                    // (format N).
                                    tag.tagid = Guid.NewGuid().ToString("N");
                                    tag.grid = galxxprops.grid;
                                    tag.gaid = (dr["gaid"] == null) ? String.Empty : Convert.ToString(dr["gaid"]);
                                    tag.gadyb = (dr["gadyb"] == null) ? String.Empty : Convert.ToString(dr["gadyb"]);
                                    tag.exptime = exptime;
                                    tag.dm = (hitprop.Value["dm"] == null) ? string.Empty : Convert.ToString(hitprop.Value["dm"]);
                                    tag.mc = (hitprop.Value["mc"] == null) ? string.Empty : Convert.ToString(hitprop.Value["mc"]);
                                    // leve is the rule's dm converted to an integer, or 0 when dm
                                    // is missing or empty. A non-numeric dm throws here.
                                    tag.leve = (hitprop.Value["dm"] == null || string.IsNullOrEmpty(hitprop.Value["dm"].ToString())) ? 0 : Convert.ToInt32(hitprop.Value["dm"]);
                                    tag.ty = false;
                                    tag.zt = 0;
                                    tag.last_modified = DateTime.Now;
                                    sqlList.Add(bSjgaxxpropstags.AddSql(tag));
                                }
                            }
                        }
                    }
                    // All queued inserts are submitted together once every record has been
                    // processed.
                    if (sqlList.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(sqlList);
                    }
                }
                else
                {
                    throw new Exception("无效的属性集合");
                }

            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the stack trace as the message and the original
                // exception as the inner exception.
                throw new Exception(ex.StackTrace.ToString(), ex);
            }
        }
        /// <summary>
        /// 对单项属性判断
        /// </summary>
        /// <param name="bzprop">配置的属性值</param>
        /// <param name="drlist">从档案表查询出的值</param>
        /// <returns></returns>
        private static bool parameCheck(JToken bzprop, List<DataRow> drlist)
        {
            // Every rule needs the valuetype, value, filtertype and unit keys, because a missing
            // key makes ToString throw. eq needs a row with the same unit and the same text value.
            // cp ignores unit and accepts any row whose value scores at least 0.8 with
            // JString.CalculateCosineSimilarity. All other filter types go to parameValueCheck.
            bool ishit_ = false;
            string valuetype = bzprop["valuetype"].ToString();
            string value = bzprop["value"].ToString();
            string filtertype = bzprop["filtertype"].ToString();
            string unit = bzprop["unit"].ToString();
            switch (filtertype)
            {
                case "eq":
                    ishit_ = drlist.Any(x => x["unit"].ToString() == unit && x["value"].ToString() == value);
                    break;
                case "cp":
                    ishit_ = drlist.Any(x => JString.CalculateCosineSimilarity(x["value"].ToString(), value) >= 0.8);
                    break;
                default:
                    ishit_ = parameValueCheck(valuetype, filtertype, value, unit, drlist);
                    break;
            }
            return ishit_;
        }
        /// <summary>
        /// 数值类型则准确判断
        /// </summary>
        /// <param name="valuetype"></param>
        /// <param name="filtertype"></param>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <param name="drlist"></param>
        /// <returns></returns>
        private static bool parameValueCheck(string valuetype, string filtertype, string value, string unit, List<DataRow> drlist)
        {
            // Returns false for any filtertype or valuetype it does not handle. Every comparison
            // also requires the row's unit to equal the rule's unit, and a row value that does not
            // convert to the rule's type throws.
            bool ishit_ = false;
            // bt is a half-open range given as a JSON array [low, high], and only its first two
            // elements are used. For example, with value "[18,60]" and valuetype int, row values
            // 18 and 59 match but 60 does not.
            if (filtertype == "bt")
            {
                List<int> numdata = new List<int>();
                List<decimal> decdata = new List<decimal>();
                List<DateTime> datedata = new List<DateTime>();
                if (valuetype == "int")
                {
                    numdata = JsonConvert.DeserializeObject<List<int>>(value);
                }
                else if (valuetype == "decimal")
                {
                    decdata = JsonConvert.DeserializeObject<List<decimal>>(value);
                }
                else if (valuetype == "datetime")
                {
                    datedata = JsonConvert.DeserializeObject<List<DateTime>>(value);
                }
                if (valuetype == "int")
                {
                    ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToInt32(x["value"].ToString()) >= numdata[0] && Convert.ToInt32(x["value"].ToString()) < numdata[1]);
                }
                else if (valuetype == "decimal")
                {
                    ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDecimal(x["value"].ToString()) >= decdata[0] && Convert.ToDecimal(x["value"].ToString()) < decdata[1]);
                }
                else if (valuetype == "datetime")
                {
                    ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDateTime(x["value"].ToString()) >= datedata[0] && Convert.ToDateTime(x["value"].ToString()) < datedata[1]);
                }
            }
            else
            {
                // For the single-bound filters, the rule's value is one scalar of the declared
                // type. lt, gt, gtoe and leoe map to <, >, >= and <=.
                int numdata = 0; decimal decdata = 0m; DateTime datedata = DateTime.Now;
                if (valuetype == "int")
                {
                    numdata = Convert.ToInt32(value);
                }
                else if (valuetype == "decimal")
                {
                    decdata = Convert.ToDecimal(value);
                }
                else if (valuetype == "datetime")
                {
                    datedata = Convert.ToDateTime(value);
                }
                // An unrecognized filtertype falls through the switch and leaves the result false.
                switch (filtertype)
                {
                    case "lt":
                        if (valuetype == "int")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToInt32(x["value"].ToString()) < numdata);
                        }
                        else if (valuetype == "decimal")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDecimal(x["value"].ToString()) < decdata);
                        }
                        else if (valuetype == "datetime")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDateTime(x["value"].ToString()) < datedata);
                        }
                        break;
                    case "gt":
                        if (valuetype == "int")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToInt32(x["value"].ToString()) > numdata);
                        }
                        else if (valuetype == "decimal")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDecimal(x["value"].ToString()) > decdata);
                        }
                        else if (valuetype == "datetime")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDateTime(x["value"].ToString()) > datedata);
                        }
                        break;
                    case "gtoe":
                        if (valuetype == "int")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToInt32(x["value"].ToString()) >= numdata);
                        }
                        else if (valuetype == "decimal")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDecimal(x["value"].ToString()) >= decdata);
                        }
                        else if (valuetype == "datetime")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDateTime(x["value"].ToString()) >= datedata);
                        }
                        break;
                    case "leoe":
                        if (valuetype == "int")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToInt32(x["value"].ToString()) <= numdata);
                        }
                        else if (valuetype == "decimal")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDecimal(x["value"].ToString()) <= decdata);
                        }
                        else if (valuetype == "datetime")
                        {
                            ishit_ = drlist.Any(x => x["unit"].ToString() == unit && Convert.ToDateTime(x["value"].ToString()) <= datedata);
                        }
                        break;

                }
            }
            return ishit_;
        }

        /// <summary>
        /// Data-contract type carrying two identifiers. Both properties default to an empty string
        /// rather than null.
        /// </summary>
        [DataContract]
        private class objIoValue
        {
            private string _PatientID = string.Empty;
            private string _RegisterId = string.Empty;
            [DataMember]
            public string PatientID
            {
                get { return _PatientID; }
                set { _PatientID = value; }
            }
            [DataMember]
            public string RegisterId
            {
                get { return _RegisterId; }
                set { _RegisterId = value; }
            }
        }
        /// <summary>
        /// Counts calendar years, months and days from starttime to endtime by borrowing. A
        /// negative day count borrows the length of starttime's month and moves starttime one month
        /// on; a negative month count borrows 12 and moves it one year on. For 2020-03-25 to
        /// 2024-02-10, days are 10-25=-15+31=16 and start becomes 2020-04-25. Months are then
        /// 2-4=-2+12=10 and start becomes 2021-04-25. Years are 2024-2021=3, giving 3 years 10
        /// months 16 days.
        /// </summary>
        private static AgeInfo GetAge(DateTime starttime, DateTime endtime)
        {
            // The text form reads as N years N months N days in Chinese.
            string result = "{0}岁{1}月{2}天";
            int _day = endtime.Day - starttime.Day;
            if (_day < 0)
            {
                _day += DateTime.DaysInMonth(starttime.Year, starttime.Month);
                starttime = starttime.AddMonths(1);
            }
            int _month = endtime.Month - starttime.Month;
            if (_month < 0)
            {
                _month += 12;
                starttime = starttime.AddYears(1);
            }
            int _year = endtime.Year - starttime.Year;
            AgeInfo ageInfo = new AgeInfo()
            {
                year = _year,
                month = _month,
                day = _day,
                age = string.Format(result, _year, _month, _day)
            };
            return ageInfo;
        }
    }
    /// <summary>
    /// Result of GetAge: the numeric year, month and day parts, plus the same values as formatted
    /// text in age.
    /// </summary>
    public class AgeInfo
    {
        public int year { get; set; }
        public int month { get; set; }
        public int day { get; set; }
        public string age { get; set; }
    }
}
