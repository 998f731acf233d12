/*
 * Two plain holders for job notifications. One records a job's status at a given moment, and the
 * other records the success, failure and repeat counts against a total for one step. All fields
 * are public and writable, and each constructor stores its arguments as given.
 */
using System;

namespace DorvaVik.Api
{
    public class JobStatusEventArgs
    {
        /// <summary>
        /// 作业ID
        /// </summary>
        public string JobId;

        /// <summary>
        /// 当前状态
        /// </summary>
        public JobStatus CurrentStatus;

        /// <summary>
        /// 当前时间点
        /// </summary>
        public DateTime CurrentTime;

        public JobStatusEventArgs(string jobid, JobStatus currentstatus, DateTime currenttime)
        {
            JobId = jobid;
            CurrentStatus = currentstatus;
            CurrentTime = currenttime;
        }
    }

    public class JobRunStatEventArgs
    {
        /// <summary>
        /// 作业ID
        /// </summary>
        public string JobId;

        /// <summary>
        /// 步骤
        /// </summary>
        public JobStep CurrentStep;

        /// <summary>
        /// 成功
        /// </summary>
        public int SuccessNum;

        /// <summary>
        /// 失败
        /// </summary>
        public int FailNum;

        /// <summary>
        /// 重复
        /// </summary>
        public int RepeatNum;

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalNum;

        /// <summary>
        /// No range checks: negative counts, or counts whose sum exceeds totalnum, are kept as
        /// passed.
        /// </summary>
        public JobRunStatEventArgs(string jobid, JobStep currentstep, int successnum, int failnum, int repeatnum, int totalnum)
        {
            JobId = jobid;
            CurrentStep = currentstep;
            SuccessNum = successnum;
            FailNum = failnum;
            RepeatNum = repeatnum;
            TotalNum = totalnum;
        }
    }
}
