/*
 * Receives lab results pushed over HTTP and writes them into local screening and visit records.
 * Qa_BZ_IO_LisAutoWrite handles a SOLNONO payload synchronously: for each item it finds the active
 * request row by its tmh value, copies the listmx results into either the 两癌/初筛 exam models or the
 * male or female sj_solnono model, and then marks the matching sj_his_writeback row as received.
 * Solnono_BZ_IO_LisAutoWrite parses its payload inside a background task and sends LIS, PACS or
 * PRE lists to their save routines. For LIS, LisHyWriteSave upserts one test header and its detail
 * rows per visit, collects log SQL for the whole list, and marks writeback rows as received or
 * closed. LabDecimal and EscapeSqlName are the shared helpers for numeric results and bracketed
 * table names.
 */
using System;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using eroStandComm;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using db;
using dbll;
using JDBGeneral;
using JGeneral;

namespace AppInterFace
{
    public partial class BzInterFace
    {

        #region 大数据
        #region 获取智筛系统报告 
        /// <summary>
        /// Entry point for a SOLNONO result push. It reads yhid, dwid, DataType and resultData from
        /// the request, applies the results to local records and returns the parsed payload
        /// serialized again. Any exception, including one from a missing JSON field, is logged and
        /// stops the rest of the batch, but the method still returns normally. If resultData itself
        /// fails to parse, the response is the empty object {}.
        /// </summary>
        public static string Qa_BZ_IO_LisAutoWrite(HttpRequest res)
        {
            // Builds a synthetic operator from the request so that business-layer calls and the
            // exception log have a tenant (yhid) and a unit (dwid). The operator id and name are
            // fixed to "interface" for every call.
            loginCzy Czy = new loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            // Created before the try so the return statement can serialize it even when parsing
            // throws.
            JObject ObjResult = new JObject();
            try
            {
                string _LisInterface = res["DataType"];
                // Throws on missing or malformed resultData. The catch then logs it, and the empty
                // ObjResult is returned.
                ObjResult = JObject.Parse(res["resultData"]);
                // Results are applied only when the payload's own statusCode, compared as a
                // string, equals StatusCode._200. Any other status returns the payload untouched.
                // A payload without statusCode throws NullReferenceException here, which is
                // logged.
                if (ObjResult["statusCode"].ToString() == StatusCode._200)
                {
                    // Only the SOLNONO data type is handled. Any other DataType value passes
                    // through the switch without writing anything.
                    switch (_LisInterface)
                    {
                        case "SOLNONO":
                            // Each data item is one request. Fields read with ToString() must be
                            // present: a missing sqdlx, tmh, sqdh or listmx throws. Because the
                            // catch wraps the whole loop, the remaining items are then skipped.
                            foreach (JObject qaobj in (JArray)ObjResult["data"])
                            {
                                // Items whose sqdlx contains 两癌 or 初筛 go to the exam models keyed
                                // by dybid. Every other item goes to the male/female branch below.
                                if (qaobj["sqdlx"].ToString().Contains("两癌") || qaobj["sqdlx"].ToString().Contains("初筛"))
                                {
                                    // The item's tmh is matched against sqdh of an active (zt=0)
                                    // request row in the _FN database, and the first dybid found
                                    // becomes the key for all models below. If nothing matches, no
                                    // results are written for this item, but its writeback row is
                                    // still looked up afterwards.
                                    object dybid = JDBGeneral.DbHelper.GetSingle("select top 1 dybid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_sqd where sqdh='" + EscapeSqlLiteral(qaobj["tmh"].ToString()) + "' and zt=0 ");
                                    if (dybid != null)
                                    {
                                        // The models are loaded by tenant and dybid. listmx is
                                        // applied only when fkjc exists, so an hpv record on its
                                        // own is never updated here.
                                        sj_lasc_gja_fkjc fkjc = bSjlascgjafkjc.GetModel(Czy.yhid, dybid.ToString());
                                        sj_lasc_gja_hpv hpv = bSjlascgjahpv.GetModel(Czy.yhid, dybid.ToString());
                                        sj_lasc_gja_gjxb gjxb = bSjlascgjagjxb.GetModel(Czy.yhid, dybid.ToString());
                                        if (fkjc != null)
                                        {
                                            // A single pass over listmx fills both fkjc and hpv.
                                            // An xmmc of 清洁度 or 滴虫 copies the raw result string
                                            // into fkjc; any other xmmc leaves fkjc unchanged.
                                            foreach (JObject fkjcobj in (JArray)qaobj["listmx"])
                                            {
                                                if (fkjcobj["xmmc"].ToString() == "清洁度")
                                                {
                                                    fkjc.fmw_qjd = fkjcobj["result"].ToString();
                                                }
                                                else if (fkjcobj["xmmc"].ToString() == "滴虫")
                                                {
                                                    fkjc.fmw_dc = fkjcobj["result"].ToString();
                                                }
                                                // Every listmx item whose ywsx contains HPV rewrites
                                                // hpv_jg, so the last such item decides the value:
                                                // HPV16 阳性 followed by HPV18 阴性 saves 阴性. A result
                                                // containing 阳性 anywhere maps to 阳性; anything else,
                                                // including empty, maps to 阴性.
                                                if (hpv != null)
                                                {
                                                    if (fkjcobj["ywsx"].ToString().Contains("HPV"))
                                                    {
                                                        if (fkjcobj["result"].ToString().Contains("阳性"))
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
                                            // fkjc is saved once after the loop. hpv is saved only
                                            // if it was loaded.
                                            bSjlascgjafkjc.Update(fkjc);
                                            if (hpv != null)
                                            {
                                                bSjlascgjahpv.Update(hpv);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Same request lookup as the exam branch: tmh is matched
                                    // against sqdh with zt=0, and the first dybid wins.
                                    object dybid = JDBGeneral.DbHelper.GetSingle("select top 1 dybid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_sqd where sqdh='" + EscapeSqlLiteral(qaobj["tmh"].ToString()) + "' and zt=0 ");
                                    if (dybid != null)
                                    {
                                        // An sqdlx containing 男 selects the male model and one
                                        // containing 女 selects the female model. The male test
                                        // runs first, so a value containing both goes to the male
                                        // model, and a value containing neither writes no results.
                                        if (qaobj["sqdlx"].ToString().Contains("男"))
                                        {
                                            // The male model is loaded by tenant and dybid.
                                            // Without one, the listmx results are dropped.
                                            sj_solnono_bsxwn n = bSjhjyybsxwn.GetModel(Czy.yhid, dybid.ToString());
                                            if (n != null)
                                            {
                                                // Each listmx item is tested against every ywsx code
                                                // in turn. Codes match exactly and case-sensitively,
                                                // and items with unknown codes are ignored. A later
                                                // item with the same code overwrites an earlier one.
                                                foreach (JObject jyobj in (JArray)qaobj["listmx"])
                                                {
                                                    // Pattern used throughout: only a result of exactly
                                                    // 阳性 or + counts as positive, so any other text,
                                                    // including empty or 弱阳性, is stored as 阴性. HIV also
                                                    // sets hivzx to 有 to record that the test was done.
                                                    if (jyobj["ywsx"].ToString() == "HIV")
                                                    {
                                                        n.hivzx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.hivscjg = "阳性";
                                                            n.hivsc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.hivsc = "阴性";
                                                            n.hivscjg = "阴性";
                                                        }
                                                    }
                                                    // HBeAb also sets ygbmky_zx to 有. The other
                                                    // hepatitis B markers below fill their two result
                                                    // fields without a done flag.
                                                    if (jyobj["ywsx"].ToString() == "HBeAb")
                                                    {
                                                        n.ygbmky_zx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.ygykt_jg = "阳性";
                                                            n.hbeab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.ygykt_jg = "阴性";
                                                            n.hbeab = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBeAg")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.ygeky_jg = "阳性";
                                                            n.hbeag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.ygeky_jg = "阴性";
                                                            n.hbeag = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBsAb")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.ygbmkt_jg = "阳性";
                                                            n.hbsab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.ygbmkt_jg = "阴性";
                                                            n.hbsab = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBsAg")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.ygbmky_jg = "阳性";
                                                            n.hbsag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.ygbmky_jg = "阴性";
                                                            n.hbsag = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBcAb")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.yghxktjg = "阳性";
                                                            n.hbcab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.yghxktjg = "阴性";
                                                            n.hbcab = "阴性";
                                                        }
                                                    }
                                                    // TP-Ab sets mdzx to 有 and writes the same
                                                    // positive/negative value into both mdlxt and
                                                    // mdscjg.
                                                    if (jyobj["ywsx"].ToString() == "TP-Ab")
                                                    {
                                                        n.mdzx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.mdlxt = "阳性";
                                                            n.mdscjg = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.mdlxt = "阴性";
                                                            n.mdscjg = "阴性";
                                                        }
                                                    }

                                                    // Blood group is recognised either by ywsx ABO or by
                                                    // an xmmc containing ABO血型. Results A, B, AB or O,
                                                    // with or without the 型 suffix, are normalised to
                                                    // the suffixed form, so B becomes B型. Any other
                                                    // result leaves abo unchanged.
                                                    if (jyobj["ywsx"].ToString() == "ABO" || jyobj["xmmc"].ToString().IndexOf("ABO血型") > -1)
                                                    {
                                                        if (jyobj["result"].ToString() == "A" || jyobj["result"].ToString() == "A型") n.abo = "A型";
                                                        else if (jyobj["result"].ToString() == "B" || jyobj["result"].ToString() == "B型") n.abo = "B型";
                                                        else if (jyobj["result"].ToString() == "AB" || jyobj["result"].ToString() == "AB型") n.abo = "AB型";
                                                        else if (jyobj["result"].ToString() == "O" || jyobj["result"].ToString() == "O型") n.abo = "O型";
                                                    }
                                                    // Rh is recognised by ywsx RH or by an xmmc
                                                    // containing RH血型. Unlike ABO, every non-positive
                                                    // result, including empty, is written as 阴性.
                                                    if (jyobj["ywsx"].ToString() == "RH" || jyobj["xmmc"].ToString().IndexOf("RH血型") > -1)
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") n.rh = "阳性";
                                                        else n.rh = "阴性";
                                                    }
                                                    // Numeric results go through LabDecimal, so a
                                                    // non-numeric value such as <0.5 stores
                                                    // DefaultValue.DefaultValueForDecimal instead of
                                                    // throwing. An empty result leaves jg unchanged.
                                                    if (jyobj["ywsx"].ToString() == "Cr")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) n.jg = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "LQJSC")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            n.lqjjc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            n.lqjjc = "阴性";
                                                        }
                                                    }
                                                    // ALT keeps both the parsed number in gbzam and the
                                                    // raw text in zam_yc. zam is set to 异常 only when the
                                                    // parsed value exceeds 40: 56 gives 异常, while 35
                                                    // leaves zam as it was, since nothing here resets
                                                    // it.
                                                    if (jyobj["ywsx"].ToString() == "ALT")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString()))
                                                        {
                                                            n.gbzam = LabDecimal(jyobj["result"].ToString());
                                                            n.zam_yc = jyobj["result"].ToString();
                                                            if (LabDecimal(jyobj["result"].ToString()) > 40)
                                                            {
                                                                n.zam = "异常";
                                                            }
                                                        }
                                                    }
                                                }
                                                // The male model is saved once, after all listmx
                                                // items have been applied.
                                                bSjhjyybsxwn.Update(n);
                                            }
                                        }
                                        else if (qaobj["sqdlx"].ToString().Contains("女"))
                                        {
                                            // The female model is loaded the same way. It takes
                                            // the same serology and blood-group mapping as the
                                            // male model, plus the gynaecological, blood-count and
                                            // infection items below.
                                            sj_solnono_bsxwv v = bSjhjyybsxwv.GetModel(Czy.yhid, dybid.ToString());
                                            if (v != null)
                                            {
                                                // Unlike the male branch, v is saved at the end of
                                                // every iteration, so each listmx item causes one
                                                // Update of the whole model.
                                                foreach (JObject jyobj in (JArray)qaobj["listmx"])
                                                {
                                                    if (jyobj["ywsx"].ToString() == "HIV")
                                                    {
                                                        v.hivzx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.hivscjg = "阳性";
                                                            v.hivsc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.hivsc = "阴性";
                                                            v.hivscjg = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBeAb")
                                                    {
                                                        v.ygbmky_zx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.ygykt_jg = "阳性";
                                                            v.hbeab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.ygykt_jg = "阴性";
                                                            v.hbeab = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBeAg")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.ygeky_jg = "阳性";
                                                            v.hbeag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.ygeky_jg = "阴性";
                                                            v.hbeag = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBsAb")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.ygbmkt_jg = "阳性";
                                                            v.hbsab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.ygbmkt_jg = "阴性";
                                                            v.hbsab = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBsAg")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.ygbmky_jg = "阳性";
                                                            v.hbsag = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.ygbmky_jg = "阴性";
                                                            v.hbsag = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "HBcAb")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.yghxktjg = "阳性";
                                                            v.hbcab = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.yghxktjg = "阴性";
                                                            v.hbcab = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "TP-Ab")
                                                    {
                                                        v.mdzx = "有";
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.mdlxt = "阳性";
                                                            v.mdscjg = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.mdlxt = "阴性";
                                                            v.mdscjg = "阴性";
                                                        }
                                                    }

                                                    if (jyobj["ywsx"].ToString() == "ABO" || jyobj["xmmc"].ToString().IndexOf("ABO血型") > -1)
                                                    {
                                                        if (jyobj["result"].ToString() == "A" || jyobj["result"].ToString() == "A型") v.abo = "A型";
                                                        else if (jyobj["result"].ToString() == "B" || jyobj["result"].ToString() == "B型") v.abo = "B型";
                                                        else if (jyobj["result"].ToString() == "AB" || jyobj["result"].ToString() == "AB型") v.abo = "AB型";
                                                        else if (jyobj["result"].ToString() == "O" || jyobj["result"].ToString() == "O型") v.abo = "O型";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "RH" || jyobj["xmmc"].ToString().IndexOf("RH血型") > -1)
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.rh = "阳性";
                                                        else v.rh = "阴性";
                                                    }

                                                    // KSXTSY is parsed into xt with LabDecimal. An empty
                                                    // result keeps the existing value.
                                                    if (jyobj["ywsx"].ToString() == "KSXTSY")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString()))
                                                        {
                                                            v.xt = LabDecimal(jyobj["result"].ToString());
                                                        }
                                                    }
                                                    // XSXB, NZJGR, DCGR, ACWSY and SYYYT each map to a
                                                    // single field, using the same exact 阳性/+ rule.
                                                    if (jyobj["ywsx"].ToString() == "XSXB")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.xsxb = "阳性";
                                                        else v.xsxb = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "NZJGR")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.nqjgr = "阳性";
                                                        else v.nqjgr = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "DCGR")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.dcgr = "阳性";
                                                        else v.dcgr = "阴性";
                                                    }
                                                    // BDQJD copies the raw result string into qjd when
                                                    // it is not empty. It is not mapped to
                                                    // positive/negative.
                                                    if (jyobj["ywsx"].ToString() == "BDQJD")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.qjd = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "ACWSY")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.axwsy = "阳性";
                                                        else v.axwsy = "阴性";
                                                    }
                                                    // For the female model, LQJSC writes the same value
                                                    // to both lqjsc and lqjjc; the male branch fills
                                                    // only lqjjc.
                                                    if (jyobj["ywsx"].ToString() == "LQJSC")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+")
                                                        {
                                                            v.lqjsc = "阳性";
                                                            v.lqjjc = "阳性";
                                                        }
                                                        else
                                                        {
                                                            v.lqjsc = "阴性";
                                                            v.lqjjc = "阴性";
                                                        }
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "SYYYT")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.syyytsc = "阳性";
                                                        else v.syyytsc = "阴性";
                                                    }
                                                    // HGB, RBC, PLT and WBC are numeric and parsed with
                                                    // LabDecimal. The differential percentages below are
                                                    // kept as raw strings.
                                                    if (jyobj["ywsx"].ToString() == "HGB")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.xhdb = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "RBC")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.hxb = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "PLT")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.xxb = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "WBC")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.bxb = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    // Each percentage accepts two spellings of its code,
                                                    // e.g. MON% or Mon%, while Neu% accepts only one.
                                                    // The text is stored unchanged, so a value like 7.5
                                                    // stays a string.
                                                    if (jyobj["ywsx"].ToString() == "MON%" || jyobj["ywsx"].ToString() == "Mon%")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.dhxbbl = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "LYM%" || jyobj["ywsx"].ToString() == "Lym%")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.lbxbbl = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "BASO%" || jyobj["ywsx"].ToString() == "Bas%")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.sjxlxbbl = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "EO%" || jyobj["ywsx"].ToString() == "Eos%")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.ssxlxbbl = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "Neu%")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.zxxlxbbl = jyobj["result"].ToString();
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "Cr")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.jg = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    // TSH is parsed into cjzxjs with LabDecimal. A
                                                    // non-numeric result stores the decimal default.
                                                    if (jyobj["ywsx"].ToString() == "TSH")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString())) v.cjzxjs = LabDecimal(jyobj["result"].ToString());
                                                    }
                                                    // Same ALT rule as the male branch: a value above 40
                                                    // sets zam to 异常, otherwise zam is left as it was.
                                                    if (jyobj["ywsx"].ToString() == "ALT")
                                                    {
                                                        if (!string.IsNullOrEmpty(jyobj["result"].ToString()))
                                                        {
                                                            v.gbzam = LabDecimal(jyobj["result"].ToString());
                                                            v.zam_yc = jyobj["result"].ToString();
                                                            if (LabDecimal(jyobj["result"].ToString()) > 40)
                                                            {
                                                                v.zam = "异常";
                                                            }
                                                        }
                                                    }
                                                    // Each antibody code is matched exactly as written,
                                                    // including its capitalisation, and maps to a single
                                                    // positive/negative field.
                                                    if (jyobj["ywsx"].ToString() == "RV-Igg")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.fzbdigg = "阳性";
                                                        else v.fzbdigg = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "CMV-IgG")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.jxbbdigg = "阳性";
                                                        else v.jxbbdigg = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "CMV-IgM")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.jxbbdigm = "阳性";
                                                        else v.jxbbdigm = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "TOXO-IgG")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.gxtigg = "阳性";
                                                        else v.gxtigg = "阴性";
                                                    }
                                                    if (jyobj["ywsx"].ToString() == "TOXO-IgM")
                                                    {
                                                        if (jyobj["result"].ToString() == "阳性" || jyobj["result"].ToString() == "+") v.gxtigm = "阳性";
                                                        else v.gxtigm = "阴性";
                                                    }
                                                    // Saving here, inside the loop, stores results item
                                                    // by item. If a later item throws, the earlier ones
                                                    // are already saved.
                                                    bSjhjyybsxwv.Update(v);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Runs for every data item, whichever branch it took. The
                                // writeback key is SOLNONO + tmh + the last four characters of
                                // sqdh; e.g. tmh T100 and sqdh SQ12345678 give SOLNONOT1005678. An
                                // sqdh shorter than four characters throws here and ends the
                                // batch.
                                sj_his_writeback mmode = bSjhiswriteback.GetModel(Czy.yhid, "SOLNONO" + qaobj["tmh"].ToString() + qaobj["sqdh"].ToString().Substring(qaobj["sqdh"].ToString().Length - 4));
                                if (mmode == null)
                                {
                                    mmode = bSjhiswriteback.GetModel(Czy.yhid, "SOLNONO" + qaobj["tmh"].ToString() + qaobj["sqdh"].ToString().Substring(qaobj["sqdh"].ToString().Length - 4));
                                }
                                // A writeback row that is found is marked received with the
                                // current time. If none exists, nothing is recorded.
                                if (mmode != null)
                                {
                                    mmode.GetState = true;
                                    mmode.GetTime = DateTime.Now;
                                    bSjhiswriteback.Update(mmode);
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs under this method's name with the synthetic operator. The batch is not
                // retried.
                bRzexcption.WriteExcption("Qa_BZ_IO_LisAutoWrite", ex, Czy);
            }
            return JsonConvert.SerializeObject(ObjResult);
        }
        #endregion
        #endregion
        #region 保证化验结果保存
        /// <summary>
        ///  保证接收Lis结果
        /// </summary>
        public static string Solnono_BZ_IO_LisAutoWrite(HttpRequest res)
        {
            // The request values are copied into locals that the task captures. res itself is
            // still captured and passed to the PACS and PRE savers.
            loginCzy Czy = new loginCzy();
            Czy.yhid = res["yhid"];
            Czy.dwid = res["dwid"];
            Czy.czyid = "interface";
            Czy.xm = "interface";
            string _dyb = res["dyb"];
            string _dybid = res["dybid"];
            string _LisInterface = res["DataType"];
            string _resultData = res["resultData"];
            // ObjResult is captured and reassigned by the task, so the value serialized on return
            // depends on whether the task has parsed the payload yet. It may still be the empty
            // object {}.
            JObject ObjResult = new JObject();
            // All parsing and saving run in a background task. Exceptions inside it are logged
            // there and never reach the caller.
            Task task = new Task(() =>
            {
                try
                {
                    ObjResult = JObject.Parse(_resultData);
                    // As in the SOLNONO endpoint, only a statusCode string equal to
                    // StatusCode._200 triggers any save.
                    if (ObjResult["statusCode"].ToString() == StatusCode._200)
                    {
                        switch (_LisInterface)
                        {
                            case "LIS":
                                // data is turned back into JSON text and deserialized into typed
                                // rows. An empty list skips the save, and a missing data field
                                // throws and is logged.
                                List<I_Lis> _Lis = JsonConvert.DeserializeObject<List<I_Lis>>(ObjResult["data"].ToString());
                                if (_Lis.Count > 0)
                                {
                                    LisHyWriteSave(_dyb, _dybid, Czy, _Lis);
                                }
                                break;
                            // PACS and PRE rows follow the same pattern, but their savers also
                            // receive the request object.
                            case "PACS":
                                List<I_Pacs> _Pacs = JsonConvert.DeserializeObject<List<I_Pacs>>(ObjResult["data"].ToString());
                                if (_Pacs.Count > 0)
                                {
                                    PacsHyWriteSave(_dyb, _dybid, res, Czy, _Pacs);
                                }
                                break;
                            case "PRE":
                                List<I_Pre> _Pre = JsonConvert.DeserializeObject<List<I_Pre>>(ObjResult["data"].ToString());
                                if (_Pre.Count > 0)
                                {
                                    PreHyWriteSave(_dyb, _dybid, res, Czy, _Pre);
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    bRzexcption.WriteExcption("Solnono_BZ_IO_LisAutoWrite", ex, Czy);
                }
            });
            // Start queues the task on the default scheduler and returns immediately. Nothing
            // waits for it.
            task.Start();
            // The response is produced without waiting for the save to finish.
            return JsonConvert.SerializeObject(ObjResult);
        }
        #endregion
        #region LIS结果写入
        /// <summary>
        ///  LIS结果写入
        /// </summary>
        private static void LisHyWriteSave(string _dyb, string _dybid, loginCzy Czy, List<I_Lis> LisArray)
        {
            // sqlList collects log-entry SQL for the whole batch and runs once after the loop.
            // Each item's detail SQL runs in its own ExecuteSqlTran call inside the loop.
            ArrayList sqlList = new ArrayList();
            // mode, daid, yzid and jzid live outside the loop. After it ends, jzid and yzid hold
            // the values from the last item that found a visit, and those are what
            // Yh_BZ_IO_LisAutoWrite receives.
            sj_fybj_jzjl mode = new sj_fybj_jzjl();
            string daid = String.Empty;
            string yzid = String.Empty;
            string jzid = String.Empty;
            foreach (I_Lis lisobj in LisArray)
            {
                try
                {
                    // The archive id comes from the table named by _dyb, bracket-quoted by
                    // EscapeSqlName, for the active row whose sjid is _dybid. The query is the
                    // same for every item; if it finds nothing, daid keeps its previous value,
                    // which starts empty.
                    object _daid = JDBGeneral.DbHelper.GetSingle("select top 1 daid from " + JDBGeneral.DbHelper._FN + ".dbo." + EscapeSqlName(_dyb) + " where sjid='" + EscapeSqlLiteral(_dybid) + "' and zt=0");
                    if (_daid != null)
                    {
                        daid = _daid.ToString();
                    }
                    // The visit record is located from this LIS row's patient id, register id and
                    // number, together with the table, row and archive ids. A null result means no
                    // matching visit and is handled in the else branch.
                    mode = bSjfybjjzjl.jzjlSearch(Czy, lisobj.PatientID, lisobj.RegisterId, lisobj.Number, _dyb, _dybid, daid);
                    if (mode != null)
                    {
                        jzid = mode.jzid;
                        // The first active order under the visit supplies yzid. With no order,
                        // yzid is empty, and the header and detail lookups below filter on an
                        // empty yzid.
                        object _yzid = JDBGeneral.DbHelper.GetSingle("select top 1 yzid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl  where jzid='" + EscapeSqlLiteral(mode.jzid) + "' and zt=0");
                        yzid = _yzid != null ? _yzid.ToString() : String.Empty;
                        bool isAdd = true;
                        sj_fybj_yzjl_hyjc mode_hyjc = new sj_fybj_yzjl_hyjc();
                        
                        // An existing test header for this order, visit, tenant and unit is
                        // reused, and a log entry is queued before it is changed. Otherwise a new
                        // header gets a 32-character hex Guid (format N) as its hyid.
                        List<sj_fybj_yzjl_hyjc> ht_hyjc = bSjfybjyzjlhyjc.GetModelFilter(Czy.yhid, " and yzid='" + EscapeSqlLiteral(yzid) + "' and jzid='" + EscapeSqlLiteral(mode.jzid) + "' and yhid='" + EscapeSqlLiteral(Czy.yhid) + "' and dwid='" + EscapeSqlLiteral(Czy.dwid) + "'");
                        if (ht_hyjc.Count > 0)
                        {
                            mode_hyjc = ht_hyjc[0];
                            isAdd = false;
                            sqlList.Add(bRzsjfybjyzjlhyjc.WrieteRzSql(mode_hyjc, Czy, "edit", "化验数据采集,化验单更新"));
                        }
                        else
                        {
                            mode_hyjc.yhid = Czy.yhid;
                            mode_hyjc.hyid = Guid.NewGuid().ToString("N");
                            mode_hyjc.yzid = yzid.ToString();
                            mode_hyjc.jzid = mode.jzid;
                            mode_hyjc.dwid = Czy.dwid;
                            mode_hyjc.zt = 0;
                            mode_hyjc.last_modified = System.DateTime.Now;
                        }
                        // These fields are overwritten on both new and existing headers with this
                        // LIS row's data.
                        mode_hyjc.jglx = "采集";
                        mode_hyjc.zxys = lisobj.Executor;
                        // The executor name is looked up among the unit's staff by xm. The first
                        // match's ryid becomes zxysid; otherwise the name itself is stored as the
                        // id. The reviewer below follows the same rule.
                        List<dm_xtgl_dw_rydm> ht_czy = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(lisobj.Executor) + "'");
                        if (ht_czy.Count > 0)
                        {
                            mode_hyjc.zxysid = ht_czy[0].ryid;
                        }
                        else
                        {
                            mode_hyjc.zxysid = lisobj.Executor;
                        }
                        mode_hyjc.zxsj = lisobj.executionTime;
                        mode_hyjc.shys = lisobj.Reviewer;
                        ht_czy = bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + EscapeSqlLiteral(Czy.dwid) + "' and xm='" + EscapeSqlLiteral(lisobj.Reviewer) + "'");
                        if (ht_czy.Count > 0)
                        {
                            mode_hyjc.shysid = ht_czy[0].ryid;
                        }
                        else
                        {
                            mode_hyjc.shysid = lisobj.Reviewer;
                        }
                        mode_hyjc.shsj = lisobj.ReviewerTime;
                        mode_hyjc.yqmc = lisobj.InstrumentName;
                        mode_hyjc.last_modified = System.DateTime.Now;
                        // yc starts as 未见异常 and becomes 异常 once any detail is flagged ↑ or ↓; e.g.
                        // details with pj empty, ↑ and empty give 异常. It never returns to 未见异常
                        // within one header.
                        string yc = "未见异常";
                        ArrayList sqlmxList = new ArrayList();
                        // Each indicator is upserted by header, visit, order and an xmmc equal to
                        // the incoming IndicatorName. An existing row gets a log entry in sqlList
                        // before it is updated.
                        foreach (ObjLisMx mx in lisobj.LisMx)
                        {
                            bool isAddmx = true;
                            sj_fybj_yzjl_hyjc_mx modemx = new sj_fybj_yzjl_hyjc_mx();
                            List<sj_fybj_yzjl_hyjc_mx> htmx = bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and hyid='" + EscapeSqlLiteral(mode_hyjc.hyid) + "' and jzid='" + EscapeSqlLiteral(mode.jzid) + "' and yzid='" + EscapeSqlLiteral(yzid) + "' and xmmc='" + EscapeSqlLiteral(mx.IndicatorName) + "'");
                            if (htmx.Count > 0)
                            {
                                modemx = htmx[0];
                                sqlList.Add(bRzsjfybjyzjlhyjcmx.WrieteRzSql(modemx, Czy, "edit", "化验指标更新"));
                                isAddmx = false;
                            }
                            else
                            {
                                modemx.yhid = mode_hyjc.yhid;
                                // New detail rows get their id from JImportData.GetTableid for the
                                // unit and copy the header's keys.
                                modemx.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                modemx.hyid = mode_hyjc.hyid;
                                modemx.jzid = mode_hyjc.jzid;
                                modemx.yzid = mode_hyjc.yzid;
                                modemx.zt = 0;
                                modemx.dwid = Czy.dwid;
                            }
                            // A unit-level mapping for 化验 on this instrument, indicator name and
                            // code replaces the name and code with local ones. Without a mapping,
                            // the incoming values are stored as sent.
                            dm_xtgl_hyjcxm jcmode = bDmxtgljczbys.GetLisBzMode(mode_hyjc.yhid, mode_hyjc.dwid, "化验", lisobj.InstrumentName, mx.IndicatorName, mx.IndicatorCode);
                            if (jcmode != null)
                            {
                                modemx.xmmc = jcmode.mc;
                                modemx.ywsx = jcmode.ywsx;
                            }
                            else
                            {
                                modemx.xmmc = mx.IndicatorName;
                                modemx.ywsx = mx.IndicatorCode;
                            }
                            // Result, evaluation flag, reference range and sequence number are
                            // copied as text from the LIS row.
                            modemx.jg = mx.Result;
                            modemx.pj = mx.Evaluate;
                            modemx.ckbz = mx.Standard;
                            modemx.xh = mx.No;
                            modemx.last_modified = System.DateTime.Now;
                            // Detail statements are only queued here. They run after the header is
                            // saved.
                            if (isAddmx)
                            {
                                sqlmxList.Add(bSjfybjyzjlhyjcmx.AddSql(modemx));
                            }
                            else
                            {
                                sqlmxList.Add(bSjfybjyzjlhyjcmx.UpdateSql(modemx));
                            }
                            if ((modemx.pj == "↑" || modemx.pj == "↓") && yc == "未见异常")
                            {
                                yc = "异常";
                            }
                        }
                        // The header is written directly, before its details' SQL runs, so a
                        // failing detail call still leaves the header saved with the computed
                        // hyjg.
                        mode_hyjc.hyjg = yc;
                        if (isAdd) { bSjfybjyzjlhyjc.Add(mode_hyjc); }
                        else { bSjfybjyzjlhyjc.Update(mode_hyjc); }
                        JDBGeneral.DbHelper.ExecuteSqlTran(sqlmxList);
                        // The writeback row is looked up first by LIS + RegisterId + KeyValue +
                        // AppNo, then without AppNo; e.g. RegisterId R1, KeyValue K2 and AppNo A3
                        // try LISR1K2A3, then LISR1K2. A row that is found is marked received with
                        // the current time.
                        sj_his_writeback mmode = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + lisobj.RegisterId + lisobj.KeyValue + lisobj.AppNo);
                        if (mmode == null)
                        {
                            mmode = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + lisobj.RegisterId + lisobj.KeyValue);
                        }
                        if (mmode != null)
                        {
                            mmode.GetState = true;
                            mmode.GetTime = DateTime.Now;
                            bSjhiswriteback.Update(mmode);
                        }
                    }
                    else
                    {
                        // When no visit matches, the writeback row found by the same two keys is
                        // set to zt = 1 instead of being marked received.
                        sj_his_writeback mmode = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + lisobj.RegisterId + lisobj.KeyValue + lisobj.AppNo);
                        if (mmode == null)
                        {
                            mmode = bSjhiswriteback.GetModel(Czy.yhid, "LIS" + lisobj.RegisterId + lisobj.KeyValue);
                        }
                        if (mmode != null)
                        {
                            mmode.zt = 1;
                            mmode.last_modified = System.DateTime.Now;
                            bSjhiswriteback.Update(mmode);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Per-item catch: a failing row is logged and the loop moves on to the next
                    // one. Log SQL that row already queued stays in sqlList.
                    bRzexcption.WriteExcption("LisWriteSave", ex, Czy);
                }
            }
            // Log entries for all items run together here, after every header and detail has been
            // written.
            JDBGeneral.DbHelper.ExecuteSqlTran(sqlList);
            // Follow-up call with the last visit and order ids. It runs even when no item matched,
            // in which case jzid and yzid are empty.
            Yh_BZ_IO_LisAutoWrite("Lis", _dyb, _dybid, jzid, yzid, Czy);
        }
        #endregion

        /// <summary>
        /// 化验数值结果，非数字结果(如"<0.5")不写数值
        /// </summary>
        private static decimal LabDecimal(string value)
        {
            // decimal.TryParse uses the current culture. With . as the decimal separator, 5.6
            // gives 5.6, while <0.5 or an empty string gives DefaultValue.DefaultValueForDecimal.
            // Callers check for empty text before calling, and the ALT rule compares the returned
            // value with 40.
            decimal d;
            return decimal.TryParse(value, out d) ? d : DefaultValue.DefaultValueForDecimal;
        }

        /// <summary>
        /// Wraps a table name in square brackets and doubles any ] inside it, so a]b becomes
        /// [a]]b]. A null name returns null.
        /// </summary>
        private static string EscapeSqlName(string name)
        {
            return name == null ? null : "[" + name.Replace("]", "]]") + "]";
        }
    }
}
