using System;
using System.Collections.Generic;
using System.Net;

namespace DorvaVik.Api
{
    /// <summary>
    /// 网址发送数据(登录用) 接口
    /// </summary>
    public interface IWebPost : ICloneable, IDisposable
    {
        /// <summary>
        /// 处理过程中产生的出错信息
        /// </summary>
        string Error { get; }

        /// <summary>
        /// 是否实现Login方法
        /// </summary>
        bool UseLogin { get; }

        /// <summary>
        /// 模拟登录
        /// </summary>
        bool Login(string loginUrl, string loginRefer, string user_agent, string loginImgUrl,
                    Dictionary<string, string> dicPost,
                    string[] failInfos, string[] sucessInfos,
                    ref string errorHtml, CookieCollection cookies);

        /// <summary>
        /// 是否实现GetList方法
        /// </summary>
        bool UseGetList { get; }

        /// <summary>
        /// 获取刷新的脚本项
        /// </summary>
        Dictionary<string, string> GetList(string refreshUrl, string refreshRefer, string user_agent, CookieCollection cookies,
                    string refreshStart, string refreshEnd, string refreshRegex, ref string html);

        /// <summary>
        /// 是否实现GetFormHash方法
        /// </summary>
        bool UseGetFormHash { get; }

        /// <summary>
        /// 刷新Cookie
        /// </summary>
        bool GetFormHash(string hashUrl, string hashRefer, string user_agent, CookieCollection cookies,
                    string hashStart, string hashEnd, ref string result);

        /// <summary>
        /// 是否实现Post方法
        /// </summary>
        bool UsePost { get; }

        /// <summary>
        /// 发送数据到指定网址
        /// </summary>
        bool Post(string PostUrl, string PostRefer, string user_agent, CookieCollection cookies, List<KeyValuePair<string, string>> dic, Dictionary<string, List<string>> uploadFiles,
                    string[] failInfos, string[] sucessInfos,
                    ref string error, ref string sucess, ref string html);
    }
}
