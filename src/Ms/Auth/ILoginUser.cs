namespace Ms.Auth;
//
// Summary:
//     当前登录用户
public interface ILoginUser
{
}
