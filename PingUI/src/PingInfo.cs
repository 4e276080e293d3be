/*
 * Holds one ping target: its address text, parsed IP, display name and last known reachability.
 * Setting Ip fills Address, and each probe result goes through SetStatus, which raises
 * StatusChanged only when the state actually changes.
 */
using System.Net;
using System.Net.NetworkInformation;
namespace PingUI
{
    public class PingInfo
    {
        private string ip;
        private string name;
        private IPAddress address;
        private NetStatus status;
        public event PingInfoHandle StatusChanged;
        public string Ip
        {
            get { return ip; }
            set
            {
                ip = value;
                //转换为IP对象
                address = IPAddress.Parse(value);
            }
        }
        public string Name { get => name; set => name = value; }
        public NetStatus Status { get => status; }

        public void SetStatus(NetStatus status, PingReply reply)
        {
            NetStatus oldStatus = this.status;
            this.status = status;
            // Repeating the same status, such as Connected then Connected, raises nothing, while
            // the first Connected or Disconnected after None does.
            if(!oldStatus.Equals(status)  && StatusChanged != null)
            {
                StatusChanged(this, new PingEventArgs(status, reply));
            }
        }

        public IPAddress Address { get => address; }

        private IPStatus ipStatus;
        public IPStatus IPStatus { get => ipStatus; set => ipStatus = value; }
    }
    public enum NetStatus
    {
        /// <summary>
        /// 初始化状态，还未确定是否联通
        /// </summary>
        None,
        /// <summary>
        /// 联通，上线
        /// </summary>
        Connected,
        /// <summary>
        /// 未联通，下线
        /// </summary>
        Disconnected
    }

}
