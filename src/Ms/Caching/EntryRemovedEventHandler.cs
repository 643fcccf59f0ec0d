namespace Ms.Caching;

/// <summary>
/// 缓存移除事件
/// </summary>
public delegate void EntryRemovedEventHandler(object sender, EntryRemovedEventArgs e);
