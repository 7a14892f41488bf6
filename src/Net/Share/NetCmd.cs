/*
 * Holds the NetCmd enum of four command kinds, numbered zero to three.
 */
namespace Net.Share
{
    public enum NetCmd
    {
        CallRpc,
        LocalCmd,
        SceneCmd,
        AllCmd
    }
}
