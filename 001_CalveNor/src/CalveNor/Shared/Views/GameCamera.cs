using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Views
{
    /// <summary>
    /// The cameras pushed over the scene's own, each with a priority; only the top one is enabled.
    /// </summary>
    internal class GameCamera
    {
        internal static GameCamera instance = new GameCamera();

        private List<(Camera camera, int priority)> cameras = new List<(Camera camera, int priority)>();

        /// <summary>
        /// Loads the camera's LoadableCamera, if it has one, and makes it active if it is on top.
        /// </summary>
        internal void PushLoadableCameraPriority(Camera camera, int priority)
        {
            LoadableCamera loadableCamera = camera.GetComponent<LoadableCamera>();
            if (loadableCamera != null && !loadableCamera.isLoaded)
                loadableCamera.Load();
            cameras.Add((camera, priority));
            RefreshActiveCamera();
        }

        internal void PopCamera(Camera camera)
        {
            cameras.RemoveAll(entry => entry.camera == camera);
            camera.enabled = false;
        }

        /// <summary>
        /// Enables the highest priority camera, the latest pushed among equals, and disables the others.
        /// </summary>
        internal void RefreshActiveCamera()
        {
            int top = -1;
            for (int i = 0; i < cameras.Count; i++)
                if (top < 0 || cameras[i].priority >= cameras[top].priority)
                    top = i;
            for (int i = 0; i < cameras.Count; i++)
                cameras[i].camera.enabled = i == top;
        }
    }
}
