/*
 * Switches between a detail view and the lobby view through two callbacks that setCameraFunc must
 * supply before open or close is called, since both are invoked without a null check.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelteto
{
    public class DetailCameraMode : MonoBehaviour
    {
        private dChangeView showLobbyCamera = null;
        private dChangeView showDetailCamera = null;

        public delegate void dChangeView();


        public void setCameraFunc(dChangeView showLobby, dChangeView showDetail)
        {
            this.showLobbyCamera = showLobby;
            this.showDetailCamera = showDetail;
        }

        public void open()
        {
            this.gameObject.SetActive(true);
            this.showDetailCamera();
            MonoSingleton<MainPlayCamera>.instance.enableMainCamera( false );
        }

        public void close()
        {
            // close undoes open in reverse order: the main camera comes back on, the lobby view is
            // restored, then this object is hidden.
            MonoSingleton<MainPlayCamera>.instance.enableMainCamera( true );
            this.showLobbyCamera();
            this.gameObject.SetActive(false);
        }
    }
}
