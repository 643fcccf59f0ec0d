namespace System.ComponentModel.DataAnnotations.Schema;

/// <summary>
/// 数据库删除方式
/// </summary>
public enum HnDeleteBehavior
{
    /// <summary>
    /// This will set the foreign key property to null, and is the default for optional relationships
    /// (unless <see cref="ColumnAttribute.TypeName"/> is specified the database in which case <see cref="Restrict"/> is used).
    /// </summary>
    ClientSetNull = 0,

    /// <summary>
    /// The deletion will fail if any related entities exist, and is the default for required relationships.
    /// (unless <see cref="ColumnAttribute.TypeName" /> is specified the database in which case <see cref="Restrict" /> is used).
    /// </summary>
    Restrict = 1,

    /// <summary>
    /// This will set any foreign key values in the database to be null.
    /// </summary>
    SetNull = 2,

    /// <summary>
    /// Automatically delete all related entities (typically defined as navigation properties) when the principal entity is deleted.
    /// </summary>
    Cascade = 3,

    /// <summary>
    /// This will delete the entity if any of the related entities are modified to have a null foreign key property.
    /// If an entity graph is being tracked, then EF will automatically delete any entities which have no parent.
    /// </summary>
    ClientCascade = 4,

    /// <summary>
    /// No action is taken to notify the database of changes to an entity's relationships.
    /// This means that the application must already need to know the order in
    /// which related entities must be deleted and handles deleting them in the correct order.
    /// </summary>
    NoAction = 5,

    /// <summary>
    /// No action is taken to notify the database of changes to an entity's relationships.
    /// </summary>
    ClientNoAction = 6,
}
