// Stand-in for UnityEngine.MonoBehaviour: the messages (Awake, OnEnable, Start, Update, OnDisable,
// OnDestroy) found by reflection, coroutines, Invoke.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Host.routines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(IEnumerator routine) => Host.routines.RemoveAll(c => c.routine == routine);

        /// <summary>Stops only coroutines started by name; none are, so nothing stops.</summary>
        public void StopCoroutine(string methodName) { }

        public void StopAllCoroutines() => Host.routines.ForEach(c => { if (c.owner == this) c.stopped = true; });

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        internal void Message(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (m == null) return;
            Host.Run(() =>
            {
                if (m.Invoke(this, null) is IEnumerator e) StartCoroutine(e);
            });
        }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool done, stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>
        /// A yielded Coroutine, WaitForFixedUpdate or any other value resumes one frame later.
        /// Unity waits for a yielded coroutine to finish, and resumes WaitForFixedUpdate after the
        /// next physics step.
        /// </summary>
        internal bool Ready(bool endOfFrame) => wait switch
        {
            WaitForEndOfFrame => endOfFrame,
            WaitForSeconds w => Time.time >= w.until,
            WWW www => www.isDone,
            _ => !endOfFrame && Host.frame > frame,
        };

        internal void Step()
        {
            if (stopped || owner == null || !owner.gameObject.activeInHierarchy) { done = true; return; }
            if (!Host.Run(() => done = !routine.MoveNext())) done = true;
            if (done) return;
            wait = routine.Current;
            frame = Host.frame;
            if (wait is WaitForSeconds w) w.until = Time.time + w.seconds;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
