using UnityEngine;
using System.Collections.Generic;
using CalveNor.Shared;
using NaughtyAttributes;
using UnityEngine.UI;
#if UNITY_EDITOR
using UnityEditor;
#endif

namespace CalveNor.SyviRex
{
    public class DarkModeToggler : MonoBehaviour
    {
        [SerializeField] private List<GameObject> lightObjects;
        [SerializeField] private List<GameObject> darkObjects;
        [SerializeField] private List<ImageColorAdjustment> imageColorAdjustments;
        [SerializeField] private List<SpriteColorAdjustment> spriteColorAdjustments;
        [SerializeField] private List<TextColorAdjustment> textColorAdjustments;
        [SerializeField] private List<CameraColorAdjustment> cameraColorAdjustments;

        private bool? lastTimeAppliedWasDarkMode;

        protected void Start()
        {
            Apply();
        }

        public void Apply()
        {
            bool currentSetting = MMS_DarkMode.darkMode;

            if (lastTimeAppliedWasDarkMode != null && lastTimeAppliedWasDarkMode.Value == currentSetting)
            {
                // no need to re-apply again... faster to leave as is...
                return;
            }
            else
            {
                // Not Yet Applied, Do First Time, or Settings Changed since last time
                lastTimeAppliedWasDarkMode = currentSetting;
            }

            bool darkMode = MMS_DarkMode.darkMode;

            if (lightObjects != null)
                foreach (GameObject gameObject in lightObjects)
                    gameObject.SetActive(!darkMode);

            if (darkObjects != null)
                foreach (GameObject gameObject in darkObjects)
                    gameObject.SetActive(darkMode);

            if (imageColorAdjustments != null)
                foreach (ImageColorAdjustment imageColorAdjustment in imageColorAdjustments)
                {
                    if (imageColorAdjustment.component == null || !imageColorAdjustment.component.TryGetComponent(out Image image))
                        continue;

                    if (darkMode)
                        image.color = imageColorAdjustment.darkModeColor;
                    else
                        image.color = imageColorAdjustment.lightModeColor;
                }

            if (spriteColorAdjustments != null)
                foreach (SpriteColorAdjustment spriteColorAdjustment in spriteColorAdjustments)
                {
                    if (spriteColorAdjustment.component == null || !spriteColorAdjustment.component.TryGetComponent(out SpriteRenderer spriteRenderer))
                        continue;

                    if (darkMode)
                        spriteRenderer.color = spriteColorAdjustment.darkModeColor;
                    else
                        spriteRenderer.color = spriteColorAdjustment.lightModeColor;
                }

            if (textColorAdjustments != null)
                foreach (TextColorAdjustment textColorAdjustment in textColorAdjustments)
                {
                    if (textColorAdjustment.component == null)
                        continue;

                    if (textColorAdjustment.component.TryGetComponent(out TMPro.TMP_Text tmpText))
                    {
                        if (darkMode)
                            tmpText.color = textColorAdjustment.darkModeColor;
                        else
                            tmpText.color = textColorAdjustment.lightModeColor;
                    }

                    if (textColorAdjustment.component.TryGetComponent(out Text text))
                    {
                        if (darkMode)
                            text.color = textColorAdjustment.darkModeColor;
                        else
                            text.color = textColorAdjustment.lightModeColor;
                    }
                }

            if (cameraColorAdjustments != null)
                foreach (CameraColorAdjustment cameraColorAdjustment in cameraColorAdjustments)
                {
                    if (cameraColorAdjustment.component == null || !cameraColorAdjustment.component.TryGetComponent(out Camera camera))
                        continue;

                    if (darkMode)
                        camera.backgroundColor = cameraColorAdjustment.darkModeColor;
                    else
                        camera.backgroundColor = cameraColorAdjustment.lightModeColor;
                }
        }


        #if UNITY_EDITOR
        #region Inspector Helper directly adds the current colors
        [Button("Add Image Color (Inspector Helper)")]
        private void AddImageColor()
        {
            if (imageColorAdjustments == null) imageColorAdjustments = new ();
            if(TryGetComponent<Image>(out Image image))
            {
                imageColorAdjustments.Add(new ImageColorAdjustment()
                {
                    component = image,
                    lightModeColor = image.color,
                    darkModeColor = image.color,
                });
            }
        }

        [Button("Add TMP Text Color (Inspector Helper)")]
        private void AddTmpTextColor()
        {
            if (textColorAdjustments == null) textColorAdjustments = new ();
            if(TryGetComponent<TMPro.TMP_Text>(out TMPro.TMP_Text text))
            {
                textColorAdjustments.Add(new TextColorAdjustment()
                {
                    component = text,
                    lightModeColor = text.color,
                    darkModeColor = text.color,
                });
            }
        }

        [Button("Add UI Text Color (Inspector Helper)")]
        private void AddUiTextColor()
        {
            if (textColorAdjustments == null) textColorAdjustments = new ();
            if(TryGetComponent<Text>(out Text text))
            {
                textColorAdjustments.Add(new TextColorAdjustment()
                {
                    component = text,
                    lightModeColor = text.color,
                    darkModeColor = text.color,
                });
            }
        }

        [Button("Add Sprite Color (Inspector Helper)")]
        private void AddSpriteColor()
        {
            if (spriteColorAdjustments == null) spriteColorAdjustments = new ();
            if(TryGetComponent<SpriteRenderer>(out SpriteRenderer image))
            {
                spriteColorAdjustments.Add(new SpriteColorAdjustment()
                {
                    component = image,
                    lightModeColor = image.color,
                    darkModeColor = image.color,
                });
            }
        }

        [Button("Add Camera Color (Inspector Helper)")]
        private void AddCameraColor()
        {
            if (cameraColorAdjustments == null) cameraColorAdjustments = new ();
            if(TryGetComponent<Camera>(out Camera camera))
            {
                cameraColorAdjustments.Add(new CameraColorAdjustment()
                {
                    component = camera,
                    lightModeColor = camera.backgroundColor,
                    darkModeColor = camera.backgroundColor,
                });
            }
        }
        #endregion

        #region Look for existing objects with colors and add them it themselves
        [Button("Add All Image objects In Children (Inspector Helper)")]
        private void AddAllImagesInChildren()
        {
            Undo.RecordObject(this, "Add All Image objects In Children (Inspector Helper)");
            imageColorAdjustments = new ();
            foreach(Image gameObject in GetComponentsInChildren<Image>(includeInactive: true))
            {
                if (gameObject.GetComponentInParent<DarkModeToggler>(includeInactive: true) != this)
                    continue;

                imageColorAdjustments.Add(new ImageColorAdjustment()
                {
                    component = gameObject,
                    lightModeColor = gameObject.color,
                    darkModeColor = gameObject.color,
                });
            }
        }

        [Button("Add All TMP Text objects In Children (Inspector Helper)")]
        private void AddAllTmpTextsInChildren()
        {
            textColorAdjustments ??= new ();
            foreach(TMPro.TMP_Text gameObject in GetComponentsInChildren<TMPro.TMP_Text>(includeInactive: true))
            {
                if (gameObject.GetComponentInParent<DarkModeToggler>(includeInactive: true) != this)
                    continue;

                textColorAdjustments.Add(new TextColorAdjustment()
                {
                    component = gameObject,
                    lightModeColor = gameObject.color,
                    darkModeColor = gameObject.color,
                });
            }
        }

        [Button("Add All UI Text objects In Children (Inspector Helper)")]
        private void AddAllUiTextsInChildren()
        {
            Undo.RecordObject(this, "Add All UI Text objects In Children (Inspector Helper)");
            textColorAdjustments = new ();
            foreach(Text gameObject in GetComponentsInChildren<Text>(includeInactive: true))
            {
                if (gameObject.GetComponentInParent<DarkModeToggler>(includeInactive: true) != this)
                    continue;

                textColorAdjustments.Add(new TextColorAdjustment()
                {
                    component = gameObject,
                    lightModeColor = gameObject.color,
                    darkModeColor = gameObject.color,
                });
            }
        }

        [Button("Add All Sprite objects In Children (Inspector Helper)")]
        private void AddAllSpritesInChildren()
        {
            Undo.RecordObject(this, "Add All Sprite objects In Children (Inspector Helper)");
            spriteColorAdjustments = new ();
            foreach(SpriteRenderer gameObject in GetComponentsInChildren<SpriteRenderer>(includeInactive: true))
            {
                if (gameObject.GetComponentInParent<DarkModeToggler>(includeInactive: true) != this)
                    continue;

                spriteColorAdjustments.Add(new SpriteColorAdjustment()
                {
                    component = gameObject,
                    lightModeColor = gameObject.color,
                    darkModeColor = gameObject.color,
                });
            }
        }

        [Button("Add All Camera objects In Children (Inspector Helper)")]
        private void AddAllCamerasInChildren()
        {
            Undo.RecordObject(this, "Add All Camera objects In Children (Inspector Helper)");
            cameraColorAdjustments = new ();
            foreach(Camera gameObject in GetComponentsInChildren<Camera>(includeInactive: true))
            {
                if (gameObject.GetComponentInParent<DarkModeToggler>(includeInactive: true) != this)
                    continue;

                cameraColorAdjustments.Add(new CameraColorAdjustment()
                {
                    component = gameObject,
                    lightModeColor = gameObject.backgroundColor,
                    darkModeColor = gameObject.backgroundColor,
                });
            }
        }
        #endregion
        #endif
    }
}
