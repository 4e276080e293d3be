/*
 * Signature for StatusChanged handlers, receiving the PingInfo and its new status.
 */
namespace PingUI
{
    public delegate void PingInfoHandle(object sender,PingEventArgs e);

}
