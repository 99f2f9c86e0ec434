using System.Windows;

namespace Norrano.Shell
{
    /// <summary>
    /// NotInited is the first member, so an unassigned field of this type reads as NotInited.
    /// </summary>
    public enum SingleInstanceModes
    {
        /// <summary>
        /// 模式尚未初始化
        /// </summary>
        NotInited,

        /// <summary>
        /// 每个用户实例化一个Application对象
        /// </summary>
        ForEveryUser,
    }
}
