/*
 * Takes structured results sent by outside systems, writes them into local visit records, then
 * marks the matching writeback records. PacsHyWriteSave and PreHyWriteSave work the same way. For
 * each incoming item they find the visit with bSjfybjjzjl.jzjlSearch, pick a yzid for it, insert
 * or update one header row, build insert or update SQL for its detail rows and run that SQL per
 * item in one transaction, then set GetState on the sj_his_writeback row. Log SQL for rows being
 * edited is gathered across all items and run once after the loop. Yh_BZ_IO_LisAutoWrite copies
 * one visit's lab detail rows onto fields of one of two form tables chosen by _dyb, and
 * WriteRzExcption stores a message row in rz_excption.
 */
using db;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Http;

namespace AppInterFace
{
    //兼容版--BzInterFace
    public partial class BzInterFace
    {
        /// <summary>
        /// 写入影像单 病理/细胞学结构化
        /// </summary>
        /// <param name="_dyb">打印表 --医嘱 sj_fybj_yzjl</param>
        /// <param name="_dybid">打印表ID --医嘱yzid</param>
        /// <param name="res">url</param>
        /// <param name="Czy"></param>
        /// <param name="PacsArray">档案ID，病理单号，项目ID，申请单号，医院标识，科室标识，病理检查号，检查时间</param>
        private static void PacsHyWriteSave(string _dyb, string _dybid, HttpRequest res, loginCzy Czy, List<I_Pacs> PacsArray)
        {
            // yzid is declared outside the loop, but every item that finds a visit reassigns it
            // before using it. The branch for a missing visit never reads it.
            string Msg = string.Empty, yzid = string.Empty;
            // Sqlarr gathers the log SQL for every existing header and detail row that gets
            // edited, across all items. It is run in one transaction only after the loop ends.
            ArrayList Sqlarr = new ArrayList();
            foreach (I_Pacs item in PacsArray)
            {
                // The try wraps each item on its own. An exception is logged under "PacsWriteSave"
                // and the loop goes on with the next item, so one bad item does not stop the rest
                // of the batch.
                try
                {
                    // The visit is matched on PatientID, RegisterId and Number, with the remaining
                    // three criteria passed as empty strings. A null result sends the item to the
                    // else branch, which only sets zt on the writeback record.
                    sj_fybj_jzjl jl = dbll.bSjfybjjzjl.jzjlSearch(Czy, item.PatientID, item.RegisterId, item.Number,
                        string.Empty, string.Empty, string.Empty);
                    if (jl != null)
                    {
                        // Takes a yzid with zt=0 for this visit. If none exists, yzid becomes an
                        // empty string, and the header and detail lookups and new rows below are
                        // then keyed on that empty yzid.
                        object idobj = JDBGeneral.DbHelper.GetSingle("select top 1 yzid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl " +
                            " where jzid='" + jl.jzid + "' and zt=0");
                        yzid = idobj != null ? idobj.ToString() : string.Empty;

                        // The whole incoming item is logged as JSON before anything is written, so
                        // the raw input is recorded even if a later step throws.
                        interfaceWriteRz(Czy.yhid, Czy.dwid, "PacsWriteSave", "PACS结果写影像单", Newtonsoft.Json.JsonConvert.SerializeObject(item));
                        #region 影像单主表
                        bool _flag = true;
                        sj_fybj_yzjl_yxjc m = new sj_fybj_yzjl_yxjc();
                        // Header rows are looked up by yzid, visit, yhid and dwid, and only the
                        // first match is reused. A repeat submission for the same visit therefore
                        // updates that row rather than adding another.
                        List<sj_fybj_yzjl_yxjc> mlst = dbll.bSjfybjyzjlyxjc.GetModelFilter(Czy.yhid,
                            " and yzid='" + yzid + "' and jzid='" + jl.jzid + "' and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "'");
                        if (mlst.Count > 0)
                        {
                            m = mlst[0];
                            _flag = false;
                            // The log SQL is built from m before any field below is overwritten,
                            // so the queued entry is made while m still holds the stored values.
                            Sqlarr.Add(dbll.bRzsjfybjyzjlyxjc.WrieteRzSql(m, Czy, "edit", "影像数据采集,影像单更新"));
                        }
                        else
                        {
                            m.yhid = Czy.yhid;
                            m.yxid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            m.yzid = yzid;
                            m.jzid = jl.jzid;
                            m.dwid = Czy.dwid;
                            m.zt = 0;
                            m.last_modified = System.DateTime.Now;
                        }
                        m.jglx = "采集";
                        m.zxys = item.Inspector;
                        // Resolves the Inspector name to a ryid through an exact xm match within
                        // this dwid, after passing the name through EscapeSqlLiteral. With no
                        // match, the name itself is stored in zxysid. For example, an inspector
                        // named X with no staff row gives zxysid = "X".
                        List<dm_xtgl_dw_rydm> djlst = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(item.Inspector) + "'");
                        if (djlst.Count > 0) m.zxysid = djlst[0].ryid;
                        else m.zxysid = item.Inspector;
                        m.zxsj = item.InspectionTime;
                        m.shys = item.Reviewer;
                        // The Reviewer is resolved the same way, and djlst is reused for the
                        // second lookup.
                        djlst = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(item.Reviewer) + "'");
                        if (djlst.Count > 0) m.shysid = djlst[0].ryid;
                        else m.shysid = item.Reviewer;
                        m.shsj = item.ReviewerTime;

                        m.yqmc = item.InstrumentName;
                        m.jcbw = item.ExaminationSite;
                        // yxjg is always set to the fixed text "未见异常", whatever the incoming
                        // findings say. The incoming text goes only into yxlr and yxjl.
                        m.yxjg = "未见异常";
                        m.yxlr = item.ImagingFindings;
                        m.yxjl = item.ImagingConclusion;
                        m.xh = 0;
                        m.last_modified = System.DateTime.Now;
                        // The header is saved here through its own call, not through sqlarr or
                        // Sqlarr. The detail rows below depend on m.yxid, which is already set for
                        // both new and reused headers.
                        if (_flag) dbll.bSjfybjyzjlyxjc.Add(m);
                        else
                        {
                            dbll.bSjfybjyzjlyxjc.Update(m);
                        }
                        #endregion
                        // Lowercase sqlarr holds only this item's detail insert and update SQL.
                        // Uppercase Sqlarr is the batch-wide log list.
                        ArrayList sqlarr = new ArrayList();
                        // A null Imgs throws here. The outer catch then logs the error, and this
                        // item's writeback record is not touched.
                        foreach (ObjPacsImage imgitems in item.Imgs)
                        {
                            #region 影像单明细
                            bool _flagitems = true;
                            sj_fybj_yzjl_yxjc_yx imgitem = new sj_fybj_yzjl_yxjc_yx();
                            List<sj_fybj_yzjl_yxjc_yx> itemslst = dbll.bSjfybjyzjlyxjcyx.GetModelFilter(Czy.yhid,
                                " and yxid='" + m.yxid + "' and jzid='" + jl.jzid + "' and yzid='" + yzid + "' and yxlx='" + EscapeSqlLiteral(imgitems.FileType) + "'");
                            if (itemslst.Count > 0)
                            {
                                imgitem = itemslst[0];
                                // This edit's log SQL goes into the outer Sqlarr, not the per-item
                                // sqlarr, so it runs in the final batch transaction.
                                Sqlarr.Add(dbll.bRzsjfybjyzjlyxjcyx.WrieteRzSql(imgitem, Czy, "edit", "影像文件更新"));
                                _flagitems = false;
                            }
                            else
                            {
                                imgitem = new sj_fybj_yzjl_yxjc_yx();
                                imgitem.yhid = Czy.yhid;
                                // The new sjid also names the stored image file in each of the
                                // three cases below.
                                imgitem.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                imgitem.yxid = m.yxid;
                                imgitem.jzid = jl.jzid;
                                imgitem.yzid = yzid;
                                imgitem.zt = 0;
                                imgitem.last_modified = System.DateTime.Now;
                            }
                            string yxtype = imgitems.FileType, imgmsg = string.Empty;
                            switch (imgitems.FileType)
                            {
                                case "base64":
                                    // Base64toHttpUrl takes the request, the file content, the
                                    // sjid and the folder tag "PACS", and its return value is
                                    // stored as the image reference.
                                    imgmsg = JGeneral.JString.Base64toHttpUrl(res, imgitems.File, imgitem.sjid, "PACS");
                                    break;
                                case "二进制":
                                    try
                                    {
                                        byte[] data = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(imgitems.File);
                                        System.IO.MemoryStream ms = new MemoryStream(data);

                                        // The Photo\PACS folder under the site root is created on
                                        // first use. The file is always given a .png name whatever
                                        // the bytes hold, and FileMode.Create overwrites any
                                        // earlier file with the same sjid.
                                        string imgurls = res.MapPath("/") + "Photo\\PACS\\";
                                        if (!System.IO.Directory.Exists(imgurls))
                                        {
                                            System.IO.Directory.CreateDirectory(imgurls);
                                        }
                                        System.IO.FileStream fs = new System.IO.FileStream(res.MapPath("/") + "Photo\\PACS\\" + imgitem.sjid + ".png", System.IO.FileMode.Create);
                                        ms.WriteTo(fs);
                                        ms.Close();
                                        fs.Close();
                                        // The stored reference is a relative path with forward
                                        // slashes. For example, sjid "123" is stored as
                                        // "Photo/PACS/123.png".
                                        imgmsg = "Photo/PACS/" + imgitem.sjid + ".png";
                                    }
                                    catch (Exception ex1)
                                    {
                                        // A failed write is logged, and imgmsg stays empty, so
                                        // this image produces no SQL.
                                        dbll.bRzexcption.WriteExcption("PacsWriteSave", ex1, Czy);
                                    }
                                    break;
                                case "http":
                                    // An empty URL skips the download. The last argument, 60000,
                                    // is passed on to DownloadPicture unchanged.
                                    if (!string.IsNullOrEmpty(imgitems.File))
                                    {
                                        imgmsg = JGeneral.HttpDownLoad.DownloadPicture(res, imgitems.File, "PACS", imgitem.sjid, 60000);
                                    }
                                    break;
                            }
                            imgitem.yxlx = yxtype;
                            imgitem.img = imgmsg;
                            if (!string.IsNullOrEmpty(imgitem.img))
                            {
                                if (_flagitems) sqlarr.Add(dbll.bSjfybjyzjlyxjcyx.AddSql(imgitem));
                                else sqlarr.Add(dbll.bSjfybjyzjlyxjcyx.UpdateSql(imgitem));
                            }
                            #endregion
                        }
                        // Runs this item's detail SQL together in one transaction, before the
                        // writeback record is updated.
                        JDBGeneral.DbHelper.ExecuteSqlTran(sqlarr);

                        #region 回传HIS状态更改
                        // Looks for the writeback key "PACS" + RegisterId + KeyValue + AppNo
                        // first, then the same key without AppNo. For example, RegisterId "R1",
                        // KeyValue "K2" and AppNo "A3" try "PACSR1K2A3" and then "PACSR1K2".
                        sj_his_writeback hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PACS" + item.RegisterId + item.KeyValue + item.AppNo);
                        if (hismodel == null)
                        {
                            hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PACS" + item.RegisterId + item.KeyValue);
                        }
                        if (hismodel != null)
                        {
                            interfaceWriteRz(Czy.yhid, Czy.dwid, "PacsWriteSave", "PACS更新通知状态", Newtonsoft.Json.JsonConvert.SerializeObject(hismodel));
                            // When a visit was found, the record is marked with GetState true and
                            // the current time. This branch does not change zt.
                            hismodel.GetState = true;
                            hismodel.GetTime = System.DateTime.Now;
                            dbll.bSjhiswriteback.Update(hismodel);
                        }
                        //两癌专用
                        if (item.AppDepartmentsName == "两癌筛查")
                        {
                            // This step runs only when AppDepartmentsName is exactly "两癌筛查". The
                            // record is looked up by KeyValue alone. GetTime is saved as the text
                            // of DateTime.Now.ToString(), so its format follows the current
                            // culture.
                            sj_lasc_writeback Lascmodel = dbll.bSjlascwriteback.GetModel(Czy.yhid, item.KeyValue);

                            if (Lascmodel != null)
                            {
                                interfaceWriteRz(Czy.yhid, Czy.dwid, "[两癌]PacsWriteSave", "[两癌]Pacs更新通知状态", Newtonsoft.Json.JsonConvert.SerializeObject(Lascmodel));
                                Lascmodel.GetStatus = true;
                                Lascmodel.GetTime = DateTime.Now.ToString();
                                dbll.bSjlascwriteback.Update(Lascmodel);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 回传HIS状态更改
                        // The visit was not found, so the same two-key lookup is done, but zt is
                        // set to 1 instead of GetState. No interfaceWriteRz entry is written on
                        // this path.
                        sj_his_writeback hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PACS" + item.RegisterId + item.KeyValue + item.AppNo);
                        if (hismodel == null)
                        {
                            hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PACS" + item.RegisterId + item.KeyValue);
                        }
                        if (hismodel != null)
                        {
                            hismodel.zt = 1;
                            hismodel.last_modified = System.DateTime.Now;
                            dbll.bSjhiswriteback.Update(hismodel);
                        }
                        #endregion
                    }
                }
                catch (Exception ex) 
                {
                    dbll.bRzexcption.WriteExcption("PacsWriteSave", ex, Czy);
                }
            }
            // Runs the log SQL gathered from every item in one transaction, after all headers and
            // details have been saved.
            JDBGeneral.DbHelper.ExecuteSqlTran(Sqlarr);

        }


        /// <summary>
        /// 写入影像单 医嘱处方单处理 处方结构化
        /// </summary>
        /// <param name="_dyb"></param>
        /// <param name="_dybid"></param>
        /// <param name="res"></param>
        /// <param name="Czy"></param>
        /// <param name="PreArray"></param>
        private static void PreHyWriteSave(string _dyb, string _dybid, HttpRequest res, loginCzy Czy, List<I_Pre> PreArray)
        {
            // As in PacsHyWriteSave, yzid is reassigned for each item that finds a visit before it
            // is used.
            string Msg = string.Empty, yzid = string.Empty;
            ArrayList Sqlarr = new ArrayList();
            foreach (I_Pre item in PreArray)
            {
                try
                {
                    // The visit is matched on the same three fields as the PACS path. A null
                    // result only sets zt on the "PRE" writeback record.
                    sj_fybj_jzjl jl = dbll.bSjfybjjzjl.jzjlSearch(Czy, item.PatientID, item.RegisterId, item.Number,
                      string.Empty, string.Empty, string.Empty);
                    if (jl != null)
                    {
                        // Unlike the PACS path, this lookup passes jzid as the parameter @jzid. No
                        // row means Tables[0] is empty and yzid becomes an empty string.
                        DataTable yzdt = JDBGeneral.DbHelper.Query(JDBGeneral.DbHelper.CreateCommand("select top 1 yzid from " + JDBGeneral.DbHelper._FN + ".dbo.sj_fybj_yzjl where jzid=@jzid and zt=0",
                            new Dictionary<string, object> { { "jzid", jl.jzid } })).Tables[0];
                        yzid = yzdt.Rows.Count > 0 ? yzdt.Rows[0]["yzid"].ToString() : string.Empty;
                        #region 影像单主表
                        bool _flag = true;
                        sj_fybj_yzjl_cfd m = new sj_fybj_yzjl_cfd();
                        // One prescription header is reused per yzid, visit, yhid and dwid. Its
                        // log SQL is queued before the fields are overwritten.
                        List<sj_fybj_yzjl_cfd> mlst = dbll.bSjfybjyzjlcfd.GetModelFilter(Czy.yhid,
                            " and yzid='" + yzid + "' and jzid='" + jl.jzid + "' and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "'");
                        if (mlst.Count > 0)
                        {
                            m = mlst[0];
                            _flag = false;
                            Sqlarr.Add(dbll.bRzsjfybjyzjlcfd.WrieteRzSql(m, Czy, "edit", "处方数据采集,影像单更新"));
                        }
                        else
                        {
                            m.yhid = Czy.yhid;
                            m.cfid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            m.yzid = yzid;
                            m.jzid = jl.jzid;
                            m.dwid = Czy.dwid;
                            m.zt = 0;
                            m.last_modified = System.DateTime.Now;
                        }
                        m.cfdh = item.PreNo;
                        // The prescribing department always comes from the visit's jzksid and
                        // jzksmc, whatever the item carries.
                        m.cfksid = jl.jzksid;//默认本次挂号科室
                        m.cfksmc = jl.jzksmc;
                        m.cfsj = item.PreTime;
                        m.cfys = item.PreDoctor;
                        // PreDoctor, DispensingPerson and Reviewer are each matched by exact xm
                        // within this dwid. When a name has no match, the name itself is stored as
                        // the id.
                        List<dm_xtgl_dw_rydm> djlst = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(item.PreDoctor) + "'");
                        if (djlst.Count > 0) m.cfysid = djlst[0].ryid;
                        else m.cfysid = item.PreDoctor;
                        // An empty ChiefComplaint or Diagnosis falls back to the visit's zssm or
                        // zdjl, so incoming text replaces stored text only when it is present.
                        m.zs = string.IsNullOrEmpty(item.ChiefComplaint) ? jl.zssm : item.ChiefComplaint;
                        m.zd = string.IsNullOrEmpty(item.Diagnosis) ? jl.zdjl : item.Diagnosis;
                        m.fyys = item.DispensingPerson;
                        djlst = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(item.DispensingPerson) + "'");
                        if (djlst.Count > 0) m.fyysid = djlst[0].ryid;
                        else m.fyysid = item.DispensingPerson;
                        m.shys = item.Reviewer;
                        djlst = dbll.bDmxtgldwrydm.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and xm='" + EscapeSqlLiteral(item.Reviewer) + "'");
                        if (djlst.Count > 0) m.shysid = djlst[0].ryid;
                        else m.shysid = item.Reviewer;
                        m.bzsm = item.Supplement;
                        m.last_modified = System.DateTime.Now;
                        // The header is saved directly, before any detail SQL runs.
                        if (_flag) dbll.bSjfybjyzjlcfd.Add(m);
                        else
                        {
                            dbll.bSjfybjyzjlcfd.Update(m);
                        }
                        #endregion
                        ArrayList sqlarr = new ArrayList();
                        foreach (ObjPreMx itemmx in item.PreMx)
                        {
                            #region 影像单明细
                            bool _flagitems = true;
                            sj_fybj_yzjl_cfd_mx mxitem = new sj_fybj_yzjl_cfd_mx();
                            // Medicine rows are matched by cfid, visit, yzid and the exact
                            // MedicineName. Two entries with the same name in one item therefore
                            // both see the rows as they stood before this item.
                            List<sj_fybj_yzjl_cfd_mx> itemslst = dbll.bSjfybjyzjlcfdmx.GetModelFilter(Czy.yhid,
                                " and cfid='" + m.cfid + "' and jzid='" + jl.jzid + "' and yzid='" + yzid + "' and ypmc='" + EscapeSqlLiteral(itemmx.MedicineName) + "'");
                            if (itemslst.Count > 0)
                            {
                                mxitem = itemslst[0];
                                // This edit's log SQL goes to the batch list Sqlarr, not to this
                                // item's sqlarr.
                                Sqlarr.Add(dbll.bRzsjfybjyzjlcfdmx.WrieteRzSql(mxitem, Czy, "edit", "药品更新"));
                                _flagitems = false;
                            }
                            else
                            {
                                mxitem = new sj_fybj_yzjl_cfd_mx();
                                mxitem.yhid = Czy.yhid;
                                mxitem.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                mxitem.cfid = m.cfid;
                                mxitem.jzid = jl.jzid;
                                mxitem.yzid = yzid;
                                // A new detail row takes dwid from the visit record, while the
                                // header takes it from Czy.dwid.
                                mxitem.dwid = jl.dwid;
                                mxitem.zt = 0;
                                mxitem.last_modified = System.DateTime.Now;
                            }
                            mxitem.ypmc = itemmx.MedicineName;
                            mxitem.yplx = itemmx.MedicineType;
                            mxitem.ypgg = itemmx.Specifications;
                            mxitem.ypjx = itemmx.Dosage;
                            mxitem.ypsl = itemmx.No;
                            mxitem.ypsldw = itemmx.Unit;
                            // yfyl is filled from MedicineType, the same source as yplx, and bzsm
                            // holds the incoming ID.
                            mxitem.yfyl = itemmx.MedicineType;
                            mxitem.bzsm = itemmx.ID;
                            // Unlike images, every medicine entry produces SQL, with no check for
                            // empty values.
                            if (_flagitems) sqlarr.Add(dbll.bSjfybjyzjlcfdmx.AddSql(mxitem));
                            else sqlarr.Add(dbll.bSjfybjyzjlcfdmx.UpdateSql(mxitem));
                            #endregion
                        }
                        // Runs this item's medicine SQL in one transaction before the writeback
                        // update.
                        JDBGeneral.DbHelper.ExecuteSqlTran(sqlarr);

                        #region 回传HIS状态更改
                        // The writeback key uses "PRE" and PreNo in place of "PACS" and AppNo. For
                        // example, RegisterId "R1", KeyValue "K2" and PreNo "P9" try "PRER1K2P9"
                        // and then "PRER1K2".
                        sj_his_writeback hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + item.RegisterId + item.KeyValue + item.PreNo);
                        if (hismodel == null)
                        {
                            hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + item.RegisterId + item.KeyValue);
                        }
                        if (hismodel != null)
                        {
                            hismodel.GetState = true;
                            hismodel.GetTime = System.DateTime.Now;
                            dbll.bSjhiswriteback.Update(hismodel);
                        }
                        #endregion
                    }
                    else
                    {
                        #region 回传HIS状态更改
                        // The visit was not found, so the matching writeback record gets zt = 1
                        // and a new last_modified time.
                        sj_his_writeback hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + item.RegisterId + item.KeyValue + item.PreNo);
                        if (hismodel == null)
                        {
                            hismodel = dbll.bSjhiswriteback.GetModel(Czy.yhid, "PRE" + item.RegisterId + item.KeyValue);
                        }
                        if (hismodel != null)
                        {
                            hismodel.zt = 1;
                            hismodel.last_modified = System.DateTime.Now;
                            dbll.bSjhiswriteback.Update(hismodel);
                        }
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged under "PreWriteSave", and the loop moves on to the next
                    // item.
                    dbll.bRzexcption.WriteExcption("PreWriteSave", ex, Czy);
                }
            }
            // Runs the gathered log SQL for all edited prescription rows in one transaction.
            JDBGeneral.DbHelper.ExecuteSqlTran(Sqlarr);

        }



        /// <summary>
        /// 医护 项目写_Lis自动回写
        /// </summary>
        /// <param name="_dyb"></param>
        /// <param name="_dybid"></param>
        /// <param name="Czy"></param>
        /// <returns></returns>
        public static string Yh_BZ_IO_LisAutoWrite(string _type, string _dyb, string _dybid, string _jzid, string _yzid, loginCzy Czy)
        {
            JObject JsonRet = new JObject();
            try
            {
                // Only "Lis" is handled. Any other _type skips all work and returns the serialized
                // JsonRet.
                switch (_type)
                {
                    case "Lis":
                        // Loads the zt=0 lab detail rows for one visit and yzid, passing both ids
                        // through EscapeSqlLiteral.
                        List<sj_fybj_yzjl_hyjc_mx> mxlst = dbll.bSjfybjyzjlhyjcmx.GetModelFilter(Czy.yhid, " and zt=0 and jzid='" + EscapeSqlLiteral(_jzid) + "'and yzid='" + EscapeSqlLiteral(_yzid) + "'");
                        foreach (sj_fybj_yzjl_hyjc_mx mx in mxlst)
                        {
                            //未采集的超声三合一免疫
                            if (_dyb == "sj_solnono_bsxwn")
                            {
                                sj_solnono_bsxwn model = dbll.bSjhjyybsxwn.GetModel(Czy.yhid, _dybid);
                                // A result counts as "阳性" only when mx.jg is exactly "阳性" or "+".
                                // Any other text, including null or empty, is stored as "阴性", so
                                // for example "弱阳性" becomes "阴性". The same rule holds for every
                                // yes/no item below.
                                if (mx.ywsx == "HIV")
                                {
                                    // Only the HIV, HBeAb and TPHA items also set a "有" flag
                                    // (hivzx, ygbmky_zx, mdzx). The other items write only their
                                    // result fields.
                                    model.hivzx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.hivscjg = "阳性";
                                        model.hivsc = "阳性";
                                    }
                                    else
                                    {
                                        model.hivsc = "阴性";
                                        model.hivscjg = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBeAb")
                                {
                                    model.ygbmky_zx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygykt_jg = "阳性";
                                        model.hbeab = "阳性";
                                    }
                                    else
                                    {
                                        model.ygykt_jg = "阴性";
                                        model.hbeab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBeAg")
                                {

                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygeky_jg = "阳性";
                                        model.hbeag = "阳性";
                                    }
                                    else
                                    {
                                        model.ygeky_jg = "阴性";
                                        model.hbeag = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBsAb")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygbmkt_jg = "阳性";
                                        model.hbsab = "阳性";
                                    }
                                    else
                                    {
                                        model.ygbmkt_jg = "阴性";
                                        model.hbsab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBsAg")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygbmky_jg = "阳性";
                                        model.hbsag = "阳性";
                                    }
                                    else
                                    {
                                        model.ygbmky_jg = "阴性";
                                        model.hbsag = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBcAb")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.yghxktjg = "阳性";
                                        model.hbcab = "阳性";
                                    }
                                    else
                                    {
                                        model.yghxktjg = "阴性";
                                        model.hbcab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "TPHA")
                                {
                                    model.mdzx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.mdlxt = "阳性";
                                        model.mdscjg = "阳性";
                                    }
                                    else
                                    {
                                        model.mdlxt = "阴性";
                                        model.mdscjg = "阴性";
                                    }
                                }
                                // ABO matches on ywsx or on xmmc containing "ABO血型". The xmmc
                                // check runs only when ywsx is not "ABO", and a null xmmc then
                                // throws at ToString, which ends processing through the catch.
                                if (mx.ywsx == "ABO" || mx.xmmc.ToString().IndexOf("ABO血型") > -1)
                                {
                                    // The comparison is case-sensitive. "A" or "A型" becomes "A型",
                                    // while text such as "a" or "A+" leaves abo as stored.
                                    if (mx.jg == "A" || mx.jg == "A型") model.abo = "A型";
                                    else if (mx.jg == "B" || mx.jg == "B型") model.abo = "B型";
                                    else if (mx.jg == "AB" || mx.jg == "AB型") model.abo = "AB型";
                                    else if (mx.jg == "O" || mx.jg == "O型") model.abo = "O型";
                                }
                                if (mx.ywsx == "RH" || mx.xmmc.ToString().IndexOf("RH血型") > -1)
                                {
                                    // An RH row follows the yes/no rule: anything other than "阳性"
                                    // or "+" sets rh to "阴性".
                                    if (mx.jg == "阳性" || mx.jg == "+") model.rh = "阳性";
                                    else model.rh = "阴性";
                                }
                                if (mx.ywsx == "Cr")
                                {
                                    // An empty mx.jg leaves jg unchanged. Otherwise the text goes
                                    // through LabDecimal before it is stored.
                                    if (!string.IsNullOrEmpty(mx.jg)) model.jg = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "LQJSC")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        // This form stores the LQJSC result only in lqjjc.
                                        model.lqjjc = "阳性";
                                    }
                                    else
                                    {
                                        model.lqjjc = "阴性";
                                    }
                                }
                                if (mx.ywsx == "ALT")
                                {
                                    // ALT stores LabDecimal of the text in gbzam and the raw text
                                    // in zam_yc. zam is set to "异常" only when LabDecimal exceeds
                                    // 40. A value of 40 or less never clears an earlier "异常".
                                    if (!string.IsNullOrEmpty(mx.jg))
                                    {
                                        model.gbzam = LabDecimal(mx.jg);
                                        model.zam_yc = mx.jg;
                                        if (LabDecimal(mx.jg) > 40)
                                        {
                                            model.zam = "异常";
                                        }
                                    }
                                }

                                // Saves the reloaded form after this single detail row has been
                                // applied.
                                dbll.bSjhjyybsxwn.Update(model);
                            }
                            //已采集受孕免疫
                            if (_dyb == "sj_solnono_bsxwv")
                            {
                                // The second form takes the same keys as the first plus many more,
                                // and it is also reloaded and saved once per detail row.
                                sj_solnono_bsxwv model = dbll.bSjhjyybsxwv.GetModel(Czy.yhid, _dybid);
                                if (mx.ywsx == "HIV")
                                {
                                    model.hivzx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.hivscjg = "阳性";
                                        model.hivsc = "阳性";
                                    }
                                    else
                                    {
                                        model.hivsc = "阴性";
                                        model.hivscjg = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBeAb")
                                {
                                    model.ygbmky_zx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygykt_jg = "阳性";
                                        model.hbeab = "阳性";
                                    }
                                    else
                                    {
                                        model.ygykt_jg = "阴性";
                                        model.hbeab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBeAg")
                                {

                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygeky_jg = "阳性";
                                        model.hbeag = "阳性";
                                    }
                                    else
                                    {
                                        model.ygeky_jg = "阴性";
                                        model.hbeag = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBsAb")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygbmkt_jg = "阳性";
                                        model.hbsab = "阳性";
                                    }
                                    else
                                    {
                                        model.ygbmkt_jg = "阴性";
                                        model.hbsab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBsAg")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.ygbmky_jg = "阳性";
                                        model.hbsag = "阳性";
                                    }
                                    else
                                    {
                                        model.ygbmky_jg = "阴性";
                                        model.hbsag = "阴性";
                                    }
                                }
                                if (mx.ywsx == "HBcAb")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.yghxktjg = "阳性";
                                        model.hbcab = "阳性";
                                    }
                                    else
                                    {
                                        model.yghxktjg = "阴性";
                                        model.hbcab = "阴性";
                                    }
                                }
                                if (mx.ywsx == "TPHA")
                                {
                                    model.mdzx = "有";
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        model.mdlxt = "阳性";
                                        model.mdscjg = "阳性";
                                    }
                                    else
                                    {
                                        model.mdlxt = "阴性";
                                        model.mdscjg = "阴性";
                                    }
                                }
                                if (mx.ywsx == "ABO" || mx.xmmc.ToString().IndexOf("ABO血型") > -1)
                                {
                                    if (mx.jg == "A" || mx.jg == "A型") model.abo = "A型";
                                    else if (mx.jg == "B" || mx.jg == "B型") model.abo = "B型";
                                    else if (mx.jg == "AB" || mx.jg == "AB型") model.abo = "AB型";
                                    else if (mx.jg == "O" || mx.jg == "O型") model.abo = "O型";
                                }
                                if (mx.ywsx == "RH" || mx.xmmc.ToString().IndexOf("RH血型") > -1)
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.rh = "阳性";
                                    else model.rh = "阴性";
                                }
                                // The numeric items below (KSXTSY, HGB, RBC, PLT, WBC, Cr, TSH) go
                                // through LabDecimal, and an empty mx.jg leaves the field as
                                // stored.
                                if (mx.ywsx == "KSXTSY")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.xt = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "XSXB")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.xsxb = "阳性";
                                    else model.xsxb = "阴性";
                                }
                                if (mx.ywsx == "NZJGR")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.nqjgr = "阳性";
                                    else model.nqjgr = "阴性";
                                }
                                if (mx.ywsx == "DCGR")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.dcgr = "阳性";
                                    else model.dcgr = "阴性";
                                }
                                if (mx.ywsx == "BDQJD")
                                {
                                    // BDQJD keeps the raw text as it arrives, with no conversion.
                                    if (!string.IsNullOrEmpty(mx.jg)) model.qjd = mx.jg;
                                }
                                if (mx.ywsx == "ACWSY")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.axwsy = "阳性";
                                    else model.axwsy = "阴性";
                                }
                                if (mx.ywsx == "LQJSC")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+")
                                    {
                                        // On this form, an LQJSC result is written to both lqjsc
                                        // and lqjjc.
                                        model.lqjsc = "阳性";
                                        model.lqjjc = "阳性";
                                    }
                                    else
                                    {
                                        model.lqjsc = "阴性";
                                        model.lqjjc = "阴性";
                                    }
                                }
                                if (mx.ywsx == "SYYYT")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.syyytsc = "阳性";
                                    else model.syyytsc = "阴性";
                                }
                                if (mx.ywsx == "HGB")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.xhdb = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "RBC")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.hxb = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "PLT")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.xxb = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "WBC")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.bxb = LabDecimal(mx.jg);
                                }
                                // Percentage items accept two spellings each, and their raw text
                                // is stored without LabDecimal. Neu% is matched only in that one
                                // spelling.
                                if (mx.ywsx == "MON%" || mx.ywsx == "Mon%")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.dhxbbl = mx.jg;
                                }
                                if (mx.ywsx == "LYM%" || mx.ywsx == "Lym%")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.lbxbbl = mx.jg;
                                }
                                if (mx.ywsx == "BASO%" || mx.ywsx == "Bas%")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.sjxlxbbl = mx.jg;
                                }
                                if (mx.ywsx == "EO%" || mx.ywsx == "Eos%")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.ssxlxbbl = mx.jg;
                                }
                                if (mx.ywsx == "Neu%")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.zxxlxbbl = mx.jg;
                                }
                                if (mx.ywsx == "Cr")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.jg = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "TSH")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg)) model.cjzxjs = LabDecimal(mx.jg);
                                }
                                if (mx.ywsx == "ALT")
                                {
                                    if (!string.IsNullOrEmpty(mx.jg))
                                    {
                                        model.gbzam = LabDecimal(mx.jg);
                                        model.zam_yc = mx.jg;
                                        if (LabDecimal(mx.jg) > 40)
                                        {
                                            model.zam = "异常";
                                        }
                                    }
                                }
                                // ywsx keys are compared exactly, so "RV-Igg" must arrive in that
                                // spelling to be picked up.
                                if (mx.ywsx == "RV-Igg")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.fzbdigg = "阳性";
                                    else model.fzbdigg = "阴性";
                                }
                                if (mx.ywsx == "CMV-IgG")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.jxbbdigg = "阳性";
                                    else model.jxbbdigg = "阴性";
                                }
                                if (mx.ywsx == "CMV-IgM")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.jxbbdigm = "阳性";
                                    else model.jxbbdigm = "阴性";
                                }
                                if (mx.ywsx == "TOXO-IgG")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.gxtigg = "阳性";
                                    else model.gxtigg = "阴性";
                                }
                                if (mx.ywsx == "TOXO-IgM")
                                {
                                    if (mx.jg == "阳性" || mx.jg == "+") model.gxtigm = "阳性";
                                    else model.gxtigm = "阴性";
                                }

                                // Saves the second form after this detail row has been applied.
                                dbll.bSjhjyybsxwv.Update(model);
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // One exception here ends the whole loop. Rows already saved keep their updates,
                // and the rest are not processed.
                dbll.bRzexcption.WriteExcption("Yh_BZ_IO_LisAutoWrite", ex, Czy);
            }



            // Nothing is added to JsonRet, so every path, including the error path, returns the
            // same serialized empty object.
            return Newtonsoft.Json.JsonConvert.SerializeObject(JsonRet);
        }


        /// <summary>
        /// Stores a plain message rather than an Exception object, filling a rz_excption row from
        /// the operator's ids.
        /// </summary>
        public static void WriteRzExcption(string method, string msg, loginCzy Czy)
        {
            try
            {
                rz_excption m = new rz_excption();
                // GetTableid receives Czy.dwid as given, before the "无" fallback below is applied
                // to the stored dwid.
                m.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                // Empty or null yhid, czyid and dwid are each stored as "无", so the row always has
                // values in these fields.
                m.yhid = string.IsNullOrEmpty(Czy.yhid) ? "无" : Czy.yhid;
                m.czyid = string.IsNullOrEmpty(Czy.czyid) ? "无" : Czy.czyid;
                m.dwid = string.IsNullOrEmpty(Czy.dwid) ? "无" : Czy.dwid;
                m.method = method;
                m.rq = System.DateTime.Now;
                m.exmsg = msg;
                m.zt = 0;
                m.last_modified = System.DateTime.Now;
                StringBuilder strMsg = new StringBuilder();
                dbll.bRzexcption.Add(m);
            }
            catch (Exception ex)
            {
                // Unlike the write methods above, which log and go on, this catch passes any
                // failure on to the caller.
                throw ex;
            }
        }
    }
}
