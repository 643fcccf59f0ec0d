/*
 * Covers the query extensions: ordering by property names or dotted paths given as strings or
 * DTOs, default ordering chosen from IOrder, ICreated, IModified or an Id key, WhereIf, one-based
 * paging, and projection of entities to DTOs. Projection matches properties by name, by a
 * flattened name or by a [Mapped] path. All data is in-memory LINQ, so the built expressions run
 * locally.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Ms.Database;
using Ms.Dtos;
using Xunit;

namespace Ms.Tests;

public class QueryTests
{
    public class User
    {
        public int Id { get; set; }
        public string Name { get; set; } = "";
        public int Age { get; set; }
        public User? Parent { get; set; }
    }

    public class UserDto
    {
        public string Name { get; set; } = "";
        public UserDto? Parent { get; set; }
    }

    public class Ordered : IOrder
    {
        public int Order { get; set; }
    }

    public class Post : ICreated
    {
        public DateTime Created { get; set; }
    }

    public class Edit : IModified
    {
        public DateTime? Modified { get; set; }
    }

    public class NoKey
    {
        public string Name { get; set; } = "";
    }

    /// <summary>
    /// Three users: the duplicate name b (Ids 1 and 3) tests tie-breaking, and parent names that
    /// sort in reverse Id order test nested paths.
    /// </summary>
    private static IQueryable<User> Users() => new[]
    {
        new User { Id = 1, Name = "b", Parent = new User { Name = "z" } },
        new User { Id = 2, Name = "a", Parent = new User { Name = "y" } },
        new User { Id = 3, Name = "b", Parent = new User { Name = "x" } },
    }.AsQueryable();

    private static int[] Ids(IQueryable<User> users) => users.Select(u => u.Id).ToArray();

    [Fact]
    public void OrderBy_PropertyNameOrPath()
    {
        // Property names and directions match case-insensitively: a (Id 2) comes first, then the b
        // rows by Id ascending, 1 and 3.
        Assert.Equal(new[] { 2, 1, 3 }, Ids(Users().OrderBy("name", "ASC").ThenBy("Id", "asc")));
        // An empty direction sorts descending, so the b rows come out as Id 3 then 1.
        Assert.Equal(new[] { 3, 1, 2 }, Ids(Users().OrderBy("Name", "desc").ThenBy("Id", "")));
        // Parent names x, y and z belong to Ids 3, 2 and 1.
        Assert.Equal(new[] { 3, 2, 1 }, Ids(Users().OrderBy("Parent.Name", "asc")));
        Assert.Equal(new[] { 2 }, Ids(Users().WhereIf(true, u => u.Name == "a")));
        Assert.Equal(3, Users().WhereIf(false, u => u.Name == "a").Count());
    }

    [Fact]
    public void OrderBy_Dtos()
    {
        var byName = new OrderSortDto { Order = "Name", Sort = "asc" };
        var byId = new OrderSortDto { Order = "Id", Sort = "desc" };
        // Name ascending then Id descending gives a (2), then b rows 3 and 1; the params form and
        // OrderDto.Sorts give the same order.
        Assert.Equal(new[] { 2, 3, 1 }, Ids(Users().OrderBy(byName, byId)));
        Assert.Equal(new[] { 2, 3, 1 }, Ids(Users().OrderBy(new OrderDto { Sorts = new[] { byName, byId } })));
        // An empty ThenBy adds no key, so the b rows keep source order 1, 3 under the stable sort.
        Assert.Equal(new[] { 2, 1, 3 }, Ids(Users().OrderBy(byName).ThenBy(new OrderSortDto[0])));
        Assert.Throws<ArgumentNullException>(() => Users().OrderBy((OrderSortDto)null!));
    }

    [Fact]
    public void OrderBy_DefaultsWithoutAnOrder()
    {
        // With no order given, a type with Id sorts by Id descending.
        Assert.Equal(new[] { 3, 2, 1 }, Ids(Users().OrderBy((OrderDto?)null)));
        Assert.Equal(new[] { 1, 2 }, new[] { new Ordered { Order = 2 }, new Ordered { Order = 1 } }.AsQueryable()
            .OrderBy().Select(o => o.Order).ToArray());
        var day = new DateTime(2024, 1, 1);
        // ICreated types sort newest Created first.
        Assert.Equal(new[] { day.AddDays(1), day }, new[] { new Post { Created = day }, new Post { Created = day.AddDays(1) } }
            .AsQueryable().OrderBy().Select(o => o.Created).ToArray());
        // IModified sorts Modified descending; null compares lower than any date, so the unset row
        // comes last.
        Assert.Equal(new DateTime?[] { day, null }, new[] { new Edit(), new Edit { Modified = day } }
            .AsQueryable().OrderBy().Select(o => o.Modified).ToArray());

        // A type with no order interface and no Id cannot be sorted by default, and an unknown
        // property name throws KeyNotFoundException.
        Assert.Throws<ArgumentNullException>(() => new[] { new NoKey() }.AsQueryable().OrderBy());
        Assert.Throws<KeyNotFoundException>(() => Users().OrderBy("Missing", "asc"));
    }

    [Fact]
    public void Paging_TakesTheRequestedPage()
    {
        var numbers = Enumerable.Range(1, 10).AsQueryable();
        // Page size 3, page index 2: indexes start at 1, so 3 items are skipped and 4, 5, 6
        // returned, while TotalCount counts all 10.
        var page = numbers.ToPageList(3, 2);
        Assert.Equal(new[] { 4, 5, 6 }, page.Items);
        Assert.Equal((2, 3, 10), (page.PageIndex, page.PageSize, page.TotalCount));

        // Page 4 of size 3 skips 9 and leaves only 10; page index 0 behaves like page 1.
        var last = numbers.ToPageList(new PagingQueryDto { PageSize = 3, PageIndex = 4 });
        Assert.Equal(new[] { 10 }, last.Items);
        Assert.Equal(new[] { 1, 2, 3 }, numbers.ToPageList(3, 0).Items);
        Assert.Throws<ArgumentOutOfRangeException>(() => numbers.ToPageList(0, 1));
        Assert.Throws<ArgumentNullException>(() => numbers.ToPageList(null!));
    }

    public class Dept
    {
        public string Title { get; set; } = "";
    }

    public class Order
    {
        public int Id { get; set; }
        public int Count { get; set; }
        public User CreateUser { get; set; } = new();
        public Dept Dept { get; set; } = new();
        [NotMapped]
        public string Secret { get; set; } = "";
    }

    public class DeptDto
    {
        public string Title { get; set; } = "";
    }

    public class OrderView
    {
        public int Id { get; set; }
        public int? Count { get; set; }
        public string CreateUserName { get; set; } = "";
        [Mapped("CreateUser.Parent.Name")]
        public string? Boss { get; set; }
        public DeptDto? Dept { get; set; }
        public string? Secret { get; set; }
        [Mapped("CreateUser.Age")]
        public int? AuthorAge { get; set; }
        public int? CreateUserAge { get; set; }
    }

    /// <summary>
    /// One order whose fields cover each mapping rule; Secret is [NotMapped] and must not reach the
    /// DTO.
    /// </summary>
    private static readonly Order[] Orders =
    {
        new Order { Id = 7, Count = 3, CreateUser = new User { Name = "u", Age = 30, Parent = new User { Name = "p" } }, Dept = new Dept { Title = "d" }, Secret = "s" }
    };

    private static void AssertMapped(OrderView dto)
    {
        // Count goes from int to int?; CreateUserName is flattened from CreateUser.Name; Boss
        // follows its [Mapped] path to the parent's name; Dept is a nested DTO built from
        // Dept.Title.
        Assert.Equal((7, 3, "u", "p", "d"), (dto.Id, dto.Count, dto.CreateUserName, dto.Boss, dto.Dept!.Title));
        Assert.Null(dto.Secret);
        // Nullable targets filled from a [Mapped] path and from a combined name.
        Assert.Equal((30, 30), (dto.AuthorAge, dto.CreateUserAge));
    }

    [Fact]
    public void Select_ProjectsToDtos()
    {
        // The same mapping through typed and untyped sources: arrays, queryables, a List, and an
        // IQueryable<object>, some naming only the target type.
        AssertMapped(Orders.Select<Order, OrderView>().Single());
        AssertMapped(Orders.AsQueryable().Select<Order, OrderView>().Single());
        AssertMapped(new List<Order>(Orders).Select<OrderView>().Single());
        AssertMapped(Orders.Select<OrderView>().Single());
        AssertMapped(((IQueryable<object>)Orders.AsQueryable()).Select<OrderView>().Single());
    }

    [Fact]
    public void Select_SkipsAPropertyOfTheResultsOwnType()
    {
        var dtos = Users().Select<User, UserDto>().ToArray();
        Assert.Equal(new[] { "b", "a", "b" }, dtos.Select(d => d.Name));
        // Every source user has a Parent, yet UserDto.Parent stays null, so a property whose type
        // is the DTO itself is not mapped.
        Assert.All(dtos, d => Assert.Null(d.Parent));
    }
}
