using System.Collections.Generic;
using System.Net;

namespace DorvaVik.Api
{
    /// <summary>
    /// API:洛可采集器接口
    /// </summary>
    public interface ILocoySpider
    {
        /// <summary>
        /// 是否实现自定义构造起始网址方法
        /// </summary>
        bool UseMakeStartAddress { get; }

        /// <summary>
        /// 构造起始网址
        /// </summary>
        /// <param name="urlData">任务里设置的URL</param>
        /// <param name="useragent"></param>
        /// <param name="refer"></param>
        /// <param name="cookie"></param>
        /// <returns>url列表</returns>
        List<string> MakeStartAddress(string urlData, string useragent, string refer, CookieCollection cookie);

        /// <summary>
        /// API:改变请求
        /// </summary>
        /// <param name="request">请求</param>
        void ChangeStepRequest(ref HttpWebRequest request);

        /// <summary>
        /// API:改变HTML
        /// </summary>
        /// <param name="pageurl">当前页URL</param>
        /// <param name="html">html</param>
        /// <param name="request">请求</param>
        /// <param name="response">响应</param>
        /// <returns></returns>
        string ChangeStepHtml(string pageurl, string html, WebHeaderCollection request, WebHeaderCollection response);

        /// <summary>
        /// 是否使用自定义获取下级网址方法
        /// </summary>
        bool UseGetStepUrls { get; }

        /// <summary>
        /// API:内容网址
        /// </summary>
        /// <param name="html">上级网址的html</param>
        /// <param name="areaStart">区域开始</param>
        /// <param name="areaEnd">区域结束</param>
        /// <param name="urlStyle">提出样式</param>
        /// <param name="urlCombine">网址匹配规则</param>
        /// <param name="allow">允许网址</param>
        /// <param name="forbidden">禁止网址</param>
        /// <returns>内容网址+字段按钮</returns>
        List<KeyValuePair<string, Dictionary<string, string>>> GetStepUrls(string html, string areaStart, string areaEnd,
                                                                         string urlStyle, string urlCombine,
                                                                         string allow, string forbidden);

        /// <summary>
        /// 抓取完成后转换dictionary
        /// </summary>
        /// <param name="dic">key字段名 value字段值</param>
        void ChangeResultDic(Dictionary<string, string> dic);

        /// <summary>
        /// 抓取完成后提取文件,方法和SpiderWorkShop的GetAttachment一样，但添加了字段名所以可以匹配提取到的文件类型提取（不再限于图片和附件的区别提取）
        /// </summary>
        /// <param name="fieldandfiles">key:字段名 value.keypair key:文件名的URL value: 文件名的refer</param>
        /// <param name="dic">key字段名 value字段值</param>
        void ChangeSaveFiles(Dictionary<string, Dictionary<string, KeyValuePair<string, string>>> fieldandfiles, Dictionary<string, string> dic);

        /// <summary>
        /// When true, ChangeSaveFiles is used to pick files per field.
        /// </summary>
        bool UseChangeSaveFiles { get; }

        /// <summary>
        /// 任务停止后 传递数据
        /// </summary>
        /// <param name="handstop">是否是手动结束</param>
        /// <param name="jobname">任务名</param>
        /// <param name="jobid">任务ID</param>
        /// <param name="url">下载数</param>
        /// <param name="content">内容数</param>
        /// <param name="post">发布数</param>
        /// <param name="job">任务</param>
        string EndJob(bool handstop, string jobname, string jobid, int url, int content, int post, object job);

        /// <summary>
        /// 任务开始前 传递数据
        /// </summary>
        /// <returns></returns>
        string StartJob();
    }
}
