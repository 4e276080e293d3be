/*
 * Carries one status change of a host: the new NetStatus and the PingReply behind it. Both are
 * fixed in the constructor and exposed only through read-only properties. ControlPing's
 * StatusChanged handler reads both values before updating the status colour.
 */
namespace PingUI
{
    using System;
    using System.Net.NetworkInformation;

    /// <summary>
    /// Ping events arguments.
    /// </summary>
    public class PingEventArgs : EventArgs
    {
        #region Member
        /// <summary>
        /// 状态
        /// </summary>
        private NetStatus netStatus;
        /// <summary>
        /// ping回复
        /// </summary>
        private PingReply reply;
        #endregion

        #region Construct
        /// <summary>
        /// The reply is stored as given, with no null check.
        /// </summary>
        public PingEventArgs(NetStatus netStatus, PingReply reply)
        {
            this.netStatus = netStatus;
            this.reply = reply;
        }
        #endregion
        #region Properties
        /// <summary>
        /// 状态
        /// </summary>
        public NetStatus NetStatus
        {
            get { return netStatus; }
        }
        /// <summary>
        /// ping回复
        /// </summary>
        public PingReply Reply
        {
            get { return reply; }
        }
        #endregion
    }
}
