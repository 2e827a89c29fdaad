// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, coroutines and invokes. Coroutines run
// to their first yield at once; null waits a frame, WaitForSeconds counts scaled time (so it never
// ends while timeScale is 0), WaitForSecondsRealtime real time. Deactivating or destroying the
// object stops its coroutines; disabling the component does not. Invokes count scaled time.
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;

        internal override void OnCloned()
        {
            awoken = live = started = false;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Advance(coroutine);
            return coroutine;
        }

        /// <summary>Starts the iterator method of that name; only such a start can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            Coroutine coroutine = StartCoroutine((IEnumerator)Host.Invoke(this, Host.Find(this, methodName, true), value));
            if (coroutine != null)
                coroutine.methodName = methodName;
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine) => Host.coroutines.RemoveAll(c => c.owner == this && c.routine == routine);

        /// <summary>Stops the coroutines started by that name; one started from an IEnumerator goes on.</summary>
        public void StopCoroutine(string methodName) => Host.coroutines.RemoveAll(c => c.owner == this && c.methodName == methodName);

        public void StopAllCoroutines() => Host.coroutines.RemoveAll(c => c.owner == this);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, at = Time.timeAsDouble + time, repeat = repeatRate });

        public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);

        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.method == methodName);

        public bool IsInvoking(string methodName) => Host.invokes.Any(i => i.owner == this && i.method == methodName);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal int frame;
        internal double scaledAt = double.NaN, realAt = double.NaN;
        internal bool endOfFrame;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
