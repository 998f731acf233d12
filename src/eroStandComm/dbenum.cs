namespace eroStandComm
{
    public class dbenum
    {
        /// <summary>
        /// 日志操作类型
        /// </summary>
        public enum EnumWriteRzType { add, edit }

        /// <summary>
        /// 接口方式 (dm_xtgl_iosetting.iotype)
        /// </summary>
        public enum Enum_XT_IOType { http }

        /// <summary>
        /// 接口用途 (dm_xtgl_iosetting.ioprop)
        /// </summary>
        public enum Enum_XT_IOProp { HISCreatPatien, HISDepartment, HISDoctor }
    }
}
