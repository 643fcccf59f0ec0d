/*
 * An argument that supplies its own cache key, given the current user.
 */
using Ms.Auth;

namespace Ms.Caching;
//
// Summary:
//     由参数提供缓存KEY
public interface ICacheKey
{
    string GetKey(ILoginUser user);
}
