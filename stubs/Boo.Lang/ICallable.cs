// Stand-in for Boo.Lang's ICallable (Unity 4 shipped Boo.Lang.dll): the callable interface the scripts name.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
