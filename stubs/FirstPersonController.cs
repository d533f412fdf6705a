// Stand-in for Standard Assets' first-person controller: only turned on and off; it moves nothing.
namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : UnityEngine.MonoBehaviour { }
}
