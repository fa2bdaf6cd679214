/*
 * Switches a tube piece's sprite between a hidden look and a revealed look. The hidden look is
 * transition.transitionSprite tinted with Tube.GetImagineColor(). The revealed look is
 * transition.sprites[2] tinted with a given colour. Each of the three public calls defers its work
 * to the end of the frame through PoolMaster.EndOfFrameDelayedCall, so IsHidden and the sprite
 * change after the call returns. DoReveal and Reset act only while the imaginaryPipes toggle is on
 * or the current mode is Challenge. An animated reveal ends by asking the scene's TubeManager to
 * recompute hints.
 */
using UnityEngine;
using DG.Tweening;
using NaughtyAttributes;

namespace CalveNor.Games.WaterSort
{
    public partial class HideElement : MonoBehaviour
    {
        public JTransition transition;
        public bool IsHidden { get; private set; } = false;

        public ParticleSystem unlockEffect;

        public void ShowQuestionMark()
        {
            PoolMaster.EndOfFrameDelayedCall(() =>
            {
                // With the birb toggle on, only scale and position change, and the method returns
                // before the sprite, colour and IsHidden are set. On mobile the scale becomes 0.4,
                // 0.4, 4.8, since z is multiplied too.
                if (ProgressInfo.Instance.birb.isOn)
                {
                    transform.localScale = new Vector3(0.5f, 0.5f, 6);
                    if (GameState.isMobile)
                    {
                        transform.localScale *= 0.8f;
                    }
                    transform.localPosition = new Vector3(0f, 0f, 0);
                    return;
                }
                // Aspect ratios other than 16x9 and 18x9 keep the current scale and position but
                // still get the sprite, colour and IsHidden below.
                if (JScreen.AspectRatio == AspectRatio.ar16x9)
                {
                    transform.localScale = new Vector3(0.6f, 0.6f, 6); // w/out birb
                    if (GameState.isMobile)
                    {
                        transform.localScale *= 0.8f;
                    }
                    transform.localPosition = new Vector3(0, 0.65f, 0);
                }
                else if (JScreen.AspectRatio == AspectRatio.ar18x9)
                {
                    transform.localScale = new Vector3(0.5f, 0.5f, 6);
                    if (GameState.isMobile)
                        transform.localScale *= 0.8f;
                    transform.localPosition = new Vector3(0, 0.55f, 0);
                }
                SpriteRenderer sr = GetComponent<SpriteRenderer>();
                sr.sprite = transition.transitionSprite;
                sr.color = Tube.GetImagineColor();
                IsHidden = true;
            });
        }
        public void DoReveal(Color c, bool animate)
        {
            PoolMaster.EndOfFrameDelayedCall(() =>
            {
                if (FindObjectOfType<ProgressInfo>().imaginaryPipes.isOn || GameState.CalCurMode() == Mode.Challenge)
                {
                    if (animate)
                    {
                        // Turning the piece 90 degrees about Y shows it edge-on, so the sprite and
                        // colour swap is not seen until the sequence rotates it back.
                        Flip();
                        transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                        GetComponent<SpriteRenderer>().sprite = transition.sprites[2];
                        Material m;
                        m = transform.GetComponent<SpriteRenderer>().material;
                        m.DOFloat(1, "_FillAlpha", 0.5f).SetDelay(0.5f);
                        SpriteRenderer sr = GetComponent<SpriteRenderer>();
                        sr.color = c;
                        SoundBankMgr.PlaySfx("PipePiece");
                        // IsHidden clears now, before the animation has finished.
                        IsHidden = false;


                        // Waits 0.5 s, fades _FillAlpha to 1 over 0.5 s, then plays the Snow sound
                        // and unlockEffect, then rotates back to zero over 0.5 s. Hints are
                        // recomputed only after all of this, about 1.5 s later.
                        DOTween.Sequence()
                        .AppendInterval(0.5f)
                        .Append(sr.material.DOFloat(1, "_FillAlpha", 0.5f))
                        .AppendCallback(()=> { SoundBankMgr.PlaySfx("Snow"); unlockEffect.Play(); }).AppendInterval(0.5f).Join(transform.DORotate(new Vector3(0.0f, 0.0f, 0f), 0.5f)).OnComplete(() =>
                        {
                            FindObjectOfType<TubeManager>().ComputeHints();
                        });
                    }
                    else
                    {
                        // Without animation the end state is applied at once, with no rotation,
                        // sound, particles or hint update.
                        transform.GetComponent<SpriteRenderer>().sprite = transition.sprites[2];
                        Material m;
                        m = transform.GetComponent<SpriteRenderer>().material;
                        m.SetFloat("_FillAlpha", 1);
                        SpriteRenderer sr = GetComponent<SpriteRenderer>();
                        sr.color = c;
                        IsHidden = false;
                    }
                }


            });

        }
        public void Reset()
        {
            PoolMaster.EndOfFrameDelayedCall(() =>
            {
                // Only the colour and IsHidden revert; the sprite set by a reveal stays.
                if (FindObjectOfType<ProgressInfo>().imaginaryPipes.isOn || GameState.CalCurMode() == Mode.Challenge)
                {
                    SpriteRenderer sr = GetComponent<SpriteRenderer>();
                    sr.color = Tube.GetImagineColor();
                    IsHidden = true;
                }
            });
        }
    }
}
