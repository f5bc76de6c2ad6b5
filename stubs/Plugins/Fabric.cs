// Stand-in for the Fabric Answers analytics SDK: the scripts import the namespace Fabric.Answers
// and call no member of it.
namespace Fabric.Answers
{
    public static class Answers { }
}
