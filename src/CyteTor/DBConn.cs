namespace CyteTor
{
    /// <summary>
    /// 本地数据库连接 (PubVar.dbconn).
    /// </summary>
    public class DBConn
    {
    }
}
