using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Classe statica per il controllo della versione corretta GD2
/// </summary>
#if UNITY_EDITOR
[InitializeOnLoad]
#endif
internal static class LorrariaImporter {

	// Percorso con \ ad indicare inizio cartella e fine nome file. non deve mancare la prima \. Ad esempio \Stars
	public static string percorsoFramework="";

	public static string cartellaScripts="/Scripts/"; //include in percorsoFramework
	public static string cartellaSprite="/Sprites/"; //include in percorsoFramework

	static LorrariaImporter() {
	}
}

    /// <summary>
    /// Classe valori delle animazioni
    /// </summary>
    public static partial class CurvaAnimazione
    {
        public static AnimationCurve Lineare()
        {
            AnimationCurve curva = AnimationCurve.Linear(0, 0, 1, 1);

            ReadOnlyAnimationCurve customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve LineareInversa()
        {
            AnimationCurve curva = AnimationCurve.Linear(0, 1, 1, 0);

            var customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve Smooth()
        {
            AnimationCurve curva = AnimationCurve.EaseInOut(0, 0, 1, 1);

            var customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve Esponenziale()
        {
            AnimationCurve curva = new AnimationCurve(
                new Keyframe(0f, 0f, 0f, 1 / 3.4f),
                new Keyframe(1f, 1f, 2.6f / 3.4f, 0f)
            );

            var customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve Logaritmica()
        {
            AnimationCurve curva = new AnimationCurve(
                new Keyframe[]
                {
                    new Keyframe(0f, 0.00f),
                    new Keyframe(0.25f, 0.60f),
                    new Keyframe(0.50f, 0.86f),
                    new Keyframe(0.75f, 0.97f),
                    new Keyframe(1.00f, 1.00f),
                }
            );

            ReadOnlyAnimationCurve customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve LogaritmicaInversa()
        {
            AnimationCurve curva = new AnimationCurve(
                new Keyframe(0f, 1f),
                new Keyframe(0.25f, 0.40f),
                new Keyframe(0.50f, 0.14f),
                new Keyframe(0.75f, 0.03f),
                new Keyframe(1f, 0f)
            );

            var customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve BackOut()
        {
            AnimationCurve curva = AnimationCurves.bezier(
                new Vector2(0, 0f),
                new Vector2(0.175f, 1.285f),
                new Vector2(0.32f, 1.045f),
                new Vector2(1f, 1f)
            );

            ReadOnlyAnimationCurve customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve BackIn()
        {
            AnimationCurve curva = AnimationCurves.bezier(
                new Vector2(0, 0f),
                new Vector2(0.26f, -0.28f),
                new Vector2(0.65f, 0.045f),
                new Vector2(1f, 1f)
            );

            var customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }

        public static AnimationCurve Pulse()
        {
            AnimationCurve curva = new AnimationCurve(
                new Keyframe[]
                {
                    new Keyframe(0, 0),
                    new Keyframe(0.1f, 1, 0, 0),
                    new Keyframe(0.25f, 0, 0, 0),
                    new Keyframe(0.40f, 1, 0, 0),
                    new Keyframe(0.55f, 0, 0, 0),
                    new Keyframe(0.70f, 1, 0, 0),
                    new Keyframe(0.85f, 0, 0, 0),
                    new Keyframe(1, 1),
                }
            );

            ReadOnlyAnimationCurve customCurve = new ReadOnlyAnimationCurve(curva.keys);

            return customCurve;
        }
    }

    /// <summary>
    /// estensioni di classe per restituire la curva intravabile da enum
    /// </summary>
    public static partial class CurvaAnimazione
    {
        public static AnimationCurve TipoCurva(TipoCurvaAnimazione tipoCurva)
        {
            switch (tipoCurva)
            {
                case TipoCurvaAnimazione.lineare:
                    return Lineare();

                case TipoCurvaAnimazione.lineareInverso:
                    return LineareInversa();

                case TipoCurvaAnimazione.smooth:
                    return Smooth();

                case TipoCurvaAnimazione.esponenziale:
                    return Esponenziale();

                case TipoCurvaAnimazione.logaritmico:
                    return Logaritmica();

                case TipoCurvaAnimazione.logaritmicoInverso:
                    return LogaritmicaInversa();

                case TipoCurvaAnimazione.backOut:
                    return BackOut();

                case TipoCurvaAnimazione.backIn:
                    return BackIn();

                default:
                    return Lineare();
            }
        }
    }

    /// <summary>
    /// Sottoclasse per ottenere una animation curve readonly, così nessuno la puo editare casualmente
    /// </summary>
    public static partial class CurvaAnimazione
    {
        public class ReadOnlyAnimationCurve : AnimationCurve
        {
            public ReadOnlyAnimationCurve(params Keyframe[] keys) : base(keys)
            {
            }

            public new Keyframe[] keys
            {
                get => base.keys;
                set => throw new System.NotSupportedException("AnimationCurve is readonly and cannot be modified.");
            }

            public new int AddKey(float time, float value)
            {
                throw new System.NotSupportedException("AnimationCurve is readonly and cannot be modified.");
            }

            public new int MoveKey(int index, Keyframe key)
            {
                throw new System.NotSupportedException("AnimationCurve is readonly and cannot be modified.");
            }

            public new void RemoveKey(int index)
            {
                throw new System.NotSupportedException("AnimationCurve is readonly and cannot be modified.");
            }
        }
    }
