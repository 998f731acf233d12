using System;
using System.Collections.Generic;
using System.Net;

namespace DorvaVik.Api
{
    /// <summary>
    /// 论坛采集器接口
    /// </summary>
    public interface IBBSCopier : ICloneable, IDisposable
    {
        /// <summary>
        /// 论坛采集器,换掉某板块网址的固定部分的字符，替换为要采集的板块ID
        /// </summary>
        /// <param name="fidurl">板块网址</param>
        /// <param name="TrueFidUrlRegex">板块网址固定不变的部分</param>
        /// <param name="SourceId">采集板块ID</param>
        /// <param name="Page">要采集该板块的第几页</param>
        /// <returns></returns>
        string MakeFidUrl(string fidurl, string TrueFidUrlRegex, string SourceId, int Page);

        /// <summary>
        /// 论坛采集器___将板块页转换为固定格式板块页
        /// </summary>
        /// <param name="fidUrl"></param>
        /// <param name="Html"></param>
        /// <returns></returns>
        string FidHtml(string fidUrl, string Html);

        /// <summary>
        /// Builds the thread page URL; listpageurl is ref so the implementation can hand back the
        /// related list page URL. The cookie and user agent allow a request to be made.
        /// </summary>
        string MakeTidUrl(string tidurl, ref string listpageurl, CookieCollection cookie, string useragent);

        /// <summary>
        /// 论坛采集器___将帖子页转换为固定格式帖子页
        /// </summary>
        /// <param name="tidUrl"></param>
        /// <param name="Html"></param>
        /// <returns></returns>
        string TidHtml(string tidUrl, string Html);

        /// <summary>
        /// 论坛采集器___帖子页的楼层匹配
        /// </summary>
        /// <param name="areahtml">楼层结构示例html</param>
        /// <param name="pageurl">任一帖子页网址,用于获取帖子id</param>
        /// <param name="cookie"></param>
        /// <param name="useragent"></param>
        /// <returns></returns>
        string FloorArea(string areahtml, string pageurl, CookieCollection cookie, string useragent);

        /// <summary>
        /// 论坛精灵,转换userfield之前先擦掉</br>
        /// 使用下面转换网址方法 必须使用该方法</br>
        /// 总之使用该接口 必须实现该方法
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        Dictionary<string, string> BeforeSave(Dictionary<string, string> dic);

        /// <summary>
        /// 获取附件地址
        /// </summary>
        /// <param name="fileurl">附件的url</param>
        /// <param name="cc"></param>
        /// <param name="useragent"></param>
        /// <param name="refurl"></param>
        /// <returns></returns>
        string GetAttachUrl(string fileurl, CookieCollection cc, string useragent, string refurl);
    }
}
