/*
 * Value type bundling one outgoing call: a NetCmd, the function name, a routing tag and the call's
 * arguments, all set together by the constructor.
 */
namespace Net.Share
{
    public struct SendBuffer
    {
        public NetCmd netCmd;
        public string funName;

        /// <summary>
        /// 标识是 创建RPC 还是 服务器RPC   格式如下：   CR_OR_SR|ID
        /// </summary>
        public string basePram;
        public object[] pars;

        public SendBuffer(NetCmd netCmd, string funName, string basePram, object[] pars)
        {
            this.netCmd = netCmd;
            this.funName = funName;
            this.basePram = basePram;
            this.pars = pars;
        }
    }
}
