namespace WelvaNo.Model
{
    /// <summary>
    /// JSON数据Model
    /// </summary>
    public class MessageModel
    {
        public string Msg { get; set; }//消息

        public string Statu { get; set; }//状态

        public string Url { get; set; }//返回地址

        /// <summary>
        /// Holds any payload; its shape is set by each caller.
        /// </summary>
        public object Data { get; set; }//返回数据
    }
}
