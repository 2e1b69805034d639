// Stands in for the app's own base class PELVIREX.MonoBehaviourPELVIREX (missing from the first commit).
// The app's start calls OnAppStart once on every instance (inactive ones too), then OnLateAppStart.
using UnityEngine;

namespace PELVIREX
{
    public class MonoBehaviourPELVIREX : MonoBehaviour
    {
        public virtual void OnAppStart()
        {
        }

        public virtual void OnLateAppStart()
        {
        }
    }
}
