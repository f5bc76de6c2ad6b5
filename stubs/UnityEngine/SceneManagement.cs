// Stand-in for the namespace UnityEngine.SceneManagement, which the scripts import and use no
// member of (they load levels through Application.LoadLevel).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
