using System;
using Lv.ChunkedDownload.Core;

namespace DorvaVik.Api
{
    /// <summary>
    /// 运行状态
    /// </summary>
    public enum JobStatus
    {
        /// <summary>
        /// 空闲中
        /// </summary>
        Idle,
        /// <summary>
        /// 运行中
        /// </summary>
        Running,
        /// <summary>
        /// 暂停中
        /// </summary>
        Pause
    }

    /// <summary>
    /// 运行步骤
    /// </summary>
    public enum JobStep
    {
        /// <summary>
        /// 抓取网址
        /// </summary>
        SpiderUrl,
        /// <summary>
        /// 抓取内容
        /// </summary>
        SpiderContent,
        /// <summary>
        /// 发布内容
        /// </summary>
        OutContent
    }

    #region 委托

    /// <summary>
    /// Every callback takes jobid first, so one handler can serve several running jobs.
    /// </summary>
    public delegate void SetProcessBar(string jobid, int max, int value);
    public delegate void SetStepText(string jobid, string text);
    public delegate void SetStatusText(string jobid, string text);
    /// <summary>
    /// ismanualstop tells a stop requested by the user apart from a job that ran to its end.
    /// </summary>
    public delegate void JobEndNotice(string jobid, string text, bool ismanualstop);
    public delegate void JobPauseNotice(string jobid, string text);
    public delegate void JobRunNotice(string jobid, string text);
    public delegate void SetResultSucess(string jobid, JobStep jobstep, string url, string text);
    public delegate void SetResultFail(string jobid, JobStep jobstep, string url, string text);
    public delegate void SetResultRepeat(string jobid, JobStep jobstep, string url, string text);
    /// <summary>
    /// count is the total number of tasks for the step that is starting, and gives the maximum for
    /// progress display.
    /// </summary>
    public delegate void JobStepStartStat(string jobid, JobStep jobstep, int count);
    public delegate void SetInformation(string jobid, string text);

    #endregion

    /// <summary>
    /// 采集器接口
    /// </summary>
    public interface ISpider : IDisposable
    {
        /// <summary>
        /// 检查采集器是否满足运行条件
        /// </summary>
        /// <param name="spiderUrl">采集网址</param>
        /// <param name="spiderContent">采集内容</param>
        /// <param name="publishContent">发布</param>
        /// <returns>
        /// [true 满足]
        /// [false 不满足 调用方负责提示消息]
        /// </returns>
        bool CheckSpider(bool spiderUrl, bool spiderContent, bool publishContent);

        /// <summary>
        /// 启动运行
        /// </summary>
        void Start();

        /// <summary>
        /// 暂停运行
        /// </summary>
        void PauseJob();

        /// <summary>
        /// 继续运行
        /// </summary>
        void ContinueJob();

        /// <summary>
        /// 停止运行
        /// </summary>
        void StopJob();

        /// <summary>
        /// 获取作业的当前状态
        /// </summary>
        JobStatus GetJobStatus();

        /// <summary>
        /// 向GUI释放资源
        /// </summary>
        void DisposeGui();

        /// <summary>
        /// 返回当前步骤
        /// </summary>
        JobStep GetJobStep();

        /// <summary>
        /// 进度条委托
        /// </summary>
        event SetProcessBar SetProcessBarEventHandler;

        /// <summary>
        /// 提示信息委托
        /// </summary>
        event SetStepText SetStepTextEventHandler;

        /// <summary>
        /// 状态信息委托
        /// </summary>
        event SetStatusText SetStatusTextEventHandler;

        /// <summary>
        /// 作业结束事件
        /// </summary>
        event JobEndNotice JobEndNoticeEventHandler;

        /// <summary>
        /// 作业暂停事件
        /// </summary>
        event JobPauseNotice JobPauseNoticeEventHandler;

        /// <summary>
        /// 作业重新运行状态
        /// </summary>
        event JobRunNotice JobRunNoticeEventHandler;

        /// <summary>
        /// 处理成功
        /// </summary>
        event SetResultSucess SetResultSucessEventHandler;

        /// <summary>
        /// 处理失败
        /// </summary>
        event SetResultFail SetResultFailEventHandler;

        /// <summary>
        /// 两个网址相同
        /// </summary>
        event SetResultRepeat SetResultRepeatEventHandler;

        /// <summary>
        /// 步骤开始，并且传递统计任务总数
        /// </summary>
        event JobStepStartStat JobStepStartStatEventHandler;

        /// <summary>
        /// 日志
        /// </summary>
        event SetInformation SetInformationEventHandler;

        /// <summary>
        /// 设置下载管理器
        /// </summary>
        /// <param name="dm"></param>
        void SetDownloadManager(DownloadManager dm);
    }
}
