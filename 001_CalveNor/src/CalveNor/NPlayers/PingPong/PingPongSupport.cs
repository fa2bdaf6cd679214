using System.Collections.Generic;
using System.Runtime.CompilerServices;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.PingPong
{
    public partial class Pallina
    {
        private void PlayRandomBallSound()
        {
            AudioManager.Instance.Play(suoniPallina[Random.Range(0, suoniPallina.Length)]);
        }

        // The inspector's button: south serves.
        private void Lancia()
        {
            Servizio(Player.Red);
        }
    }

    public partial class Racchetta
    {
        // The racket's bodies, one for each side of the table.
        public Rigidbody[] multiverso;
        private readonly FingerManager finger = new FingerManager();

        // A new gesture samples from the start.
        internal void IniziaGesture()
        {
            timerSample = 0f;
            tempoTraSample = 0f;
        }
    }

    // The path the ball's tween follows: a curve, else a straight line between two points, else none.
    public class PercorsoPallina
    {
        public CurvaBezier curva;
        public Vector3? inizio;
        public Vector3? fine;

        public void Posiziona(Transform pallina, float t)
        {
            if (curva != null)
                pallina.position = curva.GetPosizione(t);
            else if (inizio.HasValue && fine.HasValue)
                pallina.position = Vector3.LerpUnclamped(inizio.Value, fine.Value, t);
        }
    }

    public static class PallinaTween
    {
        static readonly ConditionalWeakTable<DG.Tweening.Tween, PercorsoPallina> percorsi = new ConditionalWeakTable<DG.Tweening.Tween, PercorsoPallina>();

        public static DG.Tweening.Tween Segui(this DG.Tweening.Tween tween, PercorsoPallina percorso)
        {
            percorsi.AddOrUpdate(tween, percorso);
            return tween;
        }

        public static void ChangePath(this DG.Tweening.Tween tween, CurvaBezier curva)
        {
            percorsi.GetOrCreateValue(tween).curva = curva;
        }

        public static void ChangeValues(this DG.Tweening.Tween tween, Vector3? inizio, Vector3? fine)
        {
            PercorsoPallina percorso = percorsi.GetOrCreateValue(tween);
            percorso.curva = null;
            percorso.inizio = inizio;
            percorso.fine = fine;
        }
    }

    // The computer's chance: how often its shot is clean, which way it goes.
    public static class Race
    {
        public static float precisione = 0.5f;

        public static bool Corretto() => Random.value < precisione;

        public static float GetSenso() => Random.value < 0.5f ? -1f : 1f;

        public static Vector3 GetVec3() => new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f)).normalized;

        public static Generazione Genera() => new Generazione();

        public struct Generazione
        {
            // A sideways aim in -1..1 and a strength in 0..1.
            public (float, float) Thread() => (Random.Range(-1f, 1f), Random.value);
        }
    }

    // A finger's swipe in pixels.
    public class Finger
    {
        public Vector3 gestureStartPosition;
        public Vector3 gestureTargetPosition;
    }

    // The swipe on a racket's half of the screen sets its shot while the finger is down.
    public class FingerManager
    {
        private static Finger primo;
        private static readonly Dictionary<Tocco, Racchetta> tocchi = new Dictionary<Tocco, Racchetta>();

        public static Finger GetFirstFinger() => primo;

        // A longer swipe is a stronger shot.
        public static void GetParameters(ref float potenza)
        {
            if (primo != null)
                potenza = Mathf.Clamp01((primo.gestureTargetPosition - primo.gestureStartPosition).magnitude / 300f);
        }

        // The swipe's upward part cuts the ball.
        public static void GetCuttingGround(ref float spin)
        {
            if (primo != null)
                spin = Mathf.Clamp((primo.gestureTargetPosition.y - primo.gestureStartPosition.y) / 500f, -1f, 1f);
        }

        public void Register(Tocco tocco, Racchetta racchetta)
        {
            bool sud = tocco.posizioneInizialeScreen.y < Screen.height / 2f;
            if (sud != (racchetta.giocatore == Player.Red))
                return;
            if (!tocchi.ContainsKey(tocco))
            {
                tocchi[tocco] = racchetta;
                racchetta.IniziaGesture();
            }
            primo = new Finger { gestureStartPosition = tocco.posizioneInizialeScreen, gestureTargetPosition = tocco.GetScreenPosition() };
            racchetta.CalcolaParametri();
        }

        public void UnRegister(Tocco tocco, Racchetta racchetta)
        {
            if (tocchi.Remove(tocco))
                primo = null;
        }
    }

    internal static class Helpers
    {
        public static bool GetTheGoddamnLayerPuttoFuoriDalDeseidero(GameObject gameObject, string layerName)
        {
            return gameObject.layer == LayerMask.NameToLayer(layerName);
        }
    }
}

namespace Util.Utilita
{
    public static class PingPongLineUtility
    {
        // Whether z lies on the north side, the side of northZ.
        public static bool GetNorthSouthLine(float z, float northZ)
        {
            return z * northZ > 0f;
        }

        public static Vector3 MoveTowardsStraightLine(Vector3 from, Vector3 to, float maxStep)
        {
            return Vector3.MoveTowards(from, to, maxStep);
        }
    }
}

namespace QuaroZo.Audio
{
    public static class AudioSourceExtensions
    {
        public static void PlayAudioOneShot(this AudioSource source, AudioClip clip)
        {
            source.PlayOneShot(clip);
        }
    }
}
