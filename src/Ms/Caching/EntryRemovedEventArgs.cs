namespace Ms.Caching
{
    /// <summary>
    /// 缓存移除事件参数
    /// </summary>
    public class EntryRemovedEventArgs
    {
        /// <summary>
        /// Reason and Key are fixed when the event is created.
        /// </summary>
        public EntryRemovedEventArgs(EntryRemovedReason reason, string key)
        {
            Reason = reason;
            Key = key;
        }

        /// <summary>
        /// 缓存移除的原因
        /// </summary>
        public EntryRemovedReason Reason { get; }

        /// <summary>
        /// 缓存移除的Key
        /// </summary>
        public string Key { get; }
    }
}
