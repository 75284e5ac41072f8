namespace CyteTor
{
    /// <summary>
    /// 交换平台数据库连接 (PubVar.hmdconn).
    /// </summary>
    public class HMDConn
    {
    }
}
