/*
 * Defines what a loaded plugin application must supply to the host. This covers its names, icon
 * and images, its menus and welcome dock window, editing of site groups and jobs held as XML
 * strings, access to collected data, and creation of an ISpider to run a job. Most editing methods
 * take the name and XML by ref and return bool, so the implementation can rewrite the caller's
 * values and report whether the change went through.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace DorvaVik.Api
{
    /// <summary>
    /// 程序接口
    /// </summary>
    public interface IApp
    {
        string AppName { get; }

        string AppEnglish { get; }

        string AppVersion { get; }

        DockContent WelcomeForm { get; }

        System.Drawing.Image JobTreeAppImage11X11 { get; }

        System.Drawing.Icon AppIco { get; }

        ToolStripMenuItem ExtensionMenu { get; }

        List<ToolStripItem> JobOperateMenu { get; }

        List<ToolStripItem> DataOperateMenu { get; }

        string JobFileExt { get; }

        /// <summary>
        /// imageIndex is by ref as well, so the implementation can choose the icon index;
        /// parentSiteXml is the XML of the group the new group is created under.
        /// </summary>
        bool NewSiteGroup(ref string siteName, ref string siteXml, ref int imageIndex, string parentSiteXml);

        bool NewJob(ref string jobName, ref string jobXml, string parentSiteXml);

        bool EditSiteGroup(ref string siteName, ref string siteXml, ref int imageIndex);

        bool EditJob(ref string jobName, ref string jobXml);

        /// <summary>
        /// The copy's name and XML come back through the ref parameters; isCopyPreJobData is passed
        /// through to the implementation unchanged.
        /// </summary>
        bool PasteJob(ref string copyJobName, ref string copyJobXml, string parentSiteXml, bool isCopyPreJobData);

        bool DeleteSiteGroup(string siteXml);

        bool DeleteJob(string jobXml);

        bool CancelDelete(string jobXml);

        string DeleteSiteGroupAsk(string siteName, string siteXml, int imageIndex);

        string DeleteJobAsk(string jobName, string jobXml);

        /// <summary>
        /// ExportJob returns a list of strings for one job's XML, and ImportJob takes such a list
        /// in files and can rewrite the job XML and name through its ref parameters.
        /// </summary>
        List<string> ExportJob(string jobXml);

        void ImportJob(ref string jobXml, ref string jobname, List<string> files);

        void EditJobData(DockPanel dockPanel, string jobXml);

        void TruncatelJobData(string jobName, string jobXml);

        bool UseDefaultUI { get; }

        string Error { get; }

        bool UseDataSwitching { get; }

        bool DataSwitching(string jobid, Dictionary<string, string> dic, object o);

        /// <summary>
        /// The returned ISpider runs one job: the host drives it with Start, PauseJob, ContinueJob
        /// and StopJob and listens to its events, while the DockPanel lets the implementation open
        /// its own windows.
        /// </summary>
        ISpider GetSpider(DockPanel dockPanel, string jobid, string jobName, string jobXml);

        void ExitApp();

        /// <summary>
        /// Verify takes version strings of the same kind as these two properties and can hand a
        /// message back through errorString.
        /// </summary>
        string VerifyVersion { get; }

        string VerifyVersionCHS { get; }

        // ReSharper disable RedundantAssignment
        bool Verify(string verifyVersion, string verifyVersionCHS, ref string errorString);
        // ReSharper restore RedundantAssignment

        /// <summary>
        /// 批量添加作业 false终止 true继续
        /// </summary>
        /// <param name="jobxmls"></param>
        /// <returns></returns>
        bool BatchJobWork(Dictionary<string, string> jobxmls);

        /// <summary>
        /// 获取采集的数据
        /// </summary>
        /// <param name="jobid">作业ID</param>
        /// <param name="pageindex">API,从0开始计数</param>
        /// <param name="pagesize">API,每页数量</param>
        /// <returns></returns>
        DataTable GetSpiderData(string jobid, int pageindex, int pagesize);

        /// <summary>
        /// 获取数据记录总数
        /// </summary>
        /// <param name="jobid">作业ID</param>
        /// <param name="opreator">0:内容,1:网址</param>
        /// <returns></returns>
        int GetCountSpiderData(string jobid, int opreator);

        /// <summary>
        /// 修改采集的数据
        /// </summary>
        /// <param name="jobid">作业ID</param>
        /// <param name="id">记录Id</param>
        /// <param name="dic">字段,值</param>
        /// <returns></returns>
        string UpdateSpiderData(string jobid, string id, Dictionary<string, string> dic);

        /// <summary>
        /// 删除采集的记录
        /// </summary>
        /// <param name="jobid">作业ID</param>
        /// <param name="ids">记录Id,逗号隔开</param>
        /// <returns></returns>
        string DeleteSpiderData(string jobid, string ids);
    }
}
