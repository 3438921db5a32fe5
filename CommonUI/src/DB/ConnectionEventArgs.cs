using System;
using Cara;

namespace CommonUI.DB
{
    /// <summary>
    /// 数据库链接事件Args
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// 主节点
        /// </summary>
        public InterfaceConnection master { get; set; }
        /// <summary>
        /// 从节点
        /// </summary>
        public InterfaceConnection slave { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public ConnectionEventArgs()
        { 
        
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="master">Master</param>
        /// <param name="slave">Slave</param>
        public ConnectionEventArgs(InterfaceConnection master, InterfaceConnection slave)
        {
            // Both nodes are stored as given, so either may be null and listeners should check
            // before use.
            this.master = master;
            // The slave is the backup node.
            this.slave = slave;
        }
    }
}
