/*
 * Loads a player or NPC model for display by a dedicated UI camera, unloading whatever was shown
 * before. Unless justCalculation is set, it then moves the model and optional background objects
 * to a render layer and adapts the camera once to the screen aspect. Depending on lobby use and
 * AllowEventType, it also adds rotation, look-at and pitch-zoom behaviour. offsetRatio, computed
 * in Awake, drives both the camera adjustment and the model scale when fitting UI height, and
 * disabling the component unloads the model.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;

namespace Pelteto
{
    public class ShowWindowAvatar : MonoBehaviour
    {
        [SerializeField]
        private UILabel                 entityName;
        [SerializeField]
        private UICamera                entityCamera;
        /// <summary>
        /// When set, loads stop right after the model is created, skipping layers, rotation, camera
        /// fitting and input components.
        /// </summary>
        [SerializeField]
        private bool                     justCalculation;
        //일러스트 조정 겸 fit 용 게임오브젝트.
        [SerializeField]
        private GameObject[]            bgObjects;
        //카메라 Position 의 resolution 틀어지는 문제를 조정.
        public float                    offsetRatio;

        /// <summary>
        /// Cached transform passed to each model's initializeForGui; its parent is moved to the
        /// spawn height on every load.
        /// </summary>
        private Transform               _transform;
        private BaseCharacter           _loadedEntity;

        private UIViewport              _uiViewport;
        /// <summary>
        /// Set after the first camera adjustment and never reset here, so the camera is adapted at
        /// most once per component even across repeated loads.
        /// </summary>
        private bool                    _isAdjustedCamera;

        public BaseCharacter loadedCharacter
        {
            get { return _loadedEntity; }
        }

        void Awake()
        {
            _transform = transform;
            // Equals 1 on a 16:9 landscape screen: 1920x1080 gives 1080/1920*1280/720 = 1,
            // 2560x1080 gives 0.75 and 1024x768 gives about 1.33. This overwrites any serialized
            // value.
            offsetRatio = (float)Screen.height / (float)Screen.width * 1280f / 720f;
        }

        void adjustResolution()
        {
            if (null != entityCamera && _isAdjustedCamera == false)
            {
                adjustCameraPositionWithResolution(entityCamera.transform);
                _isAdjustedCamera = true;
            }
        }

        private void adjustCameraPositionWithResolution(Transform camTransform)
        {
            // Scales the whole offset; for example, (0, 2, -5) at ratio 0.75 becomes (0, 1.5,
            // -3.75).
            camTransform.localPosition *= offsetRatio;
        }

        void adjustResolutionFitUI()
        {
            if (null != entityCamera && _isAdjustedCamera == false)
            {
                adjustCameraPositionWithResolutionFitUI(entityCamera.transform);
                _isAdjustedCamera = true;
            }
        }

        private void adjustCameraPositionWithResolutionFitUI(Transform camTransform)
        {
            float y = camTransform.localPosition.y;
            float z = camTransform.localPosition.z;
            // x is dropped and depth scales by the square of the ratio, so z = -5 at ratio 1.33
            // becomes about -8.9.
            z *= offsetRatio * offsetRatio;
            camTransform.localPosition = new Vector3(0, y, z);

            float newAngleX = camTransform.localEulerAngles.x;
            // Euler angles read back in the 0..360 range, so the pitch is mapped to -180..180
            // before dividing; 350 becomes -10 and, at ratio 1.33, ends as -7.5.
            if (newAngleX >= 180f)
            {
                newAngleX -= 360f;
            }
            newAngleX /= offsetRatio;
            camTransform.localRotation = Quaternion.Euler(new Vector3(newAngleX, camTransform.localEulerAngles.y, camTransform.localEulerAngles.z));
        }

        void OnDisable()
        {
            unLoad();
        }

        public void setName( string name )
        {
            if (entityName != null)
            {
                entityName.text = name;
                entityName.gameObject.SetActive(!string.IsNullOrEmpty(name));
            }
        }

        public void unLoad()
        {
            if (_loadedEntity != null)
            {
                if (_loadedEntity.cachedCharacterFx != null && null != _loadedEntity.cachedCharacterFx.mecanimEffect)
                {
                    _loadedEntity.cachedCharacterFx.mecanimEffect.release();
                }
                // The unload is skipped when no ResourceManager instance exists, but the reference
                // is still cleared.
                if (MonoSingleton<ResourceManager>.hasInstance())
                {
                    MonoSingleton<ResourceManager>.instance.unloadEntity(_loadedEntity, true);
                }
                _loadedEntity = null;
            }
        }

        public void setUIViewportSourceCamera()
        {
            // _uiViewport keeps its earlier value when the camera has no UIViewport.
            if (entityCamera.gameObject.GetComponent<UIViewport>() != null)
            {
                _uiViewport = entityCamera.gameObject.GetComponent<UIViewport>();
            }

            // The viewport is driven by the first NGUI camera registered with EasyTouch.
            if (null != _uiViewport && null != EasyTouch.instance.nGUICameras[0])
            {
                _uiViewport.sourceCamera = EasyTouch.instance.nGUICameras[0];
            }
        }

        public void enableCamera(bool on)
        {
            entityCamera.gameObject.SetActive(on);
        }

        public void loadPlayer(Avatar avatar, bool inLobby = false, AllowEventType allowEventType = AllowEventType.JustVerticalRotation, bool fitUIHeight = false, float spawnPos = -1000)
        {
            // When the camera object is inactive nothing happens, and the previously loaded model
            // stays loaded.
            if (!entityCamera.gameObject.activeInHierarchy) return;

            unLoad();

            // The parent is placed at height spawnPos (default -1000) and its scale is reset
            // before the new model is created.
            _transform.parent.position = new Vector3(0, spawnPos, 0);
            _transform.parent.localScale = Vector.one3;

            Player player = MonoSingleton<ResourceManager>.instance.loadPlayer( avatar );
            player.initializeForGui(avatar, _transform);
            _loadedEntity = player;

            if ( justCalculation )
                return;

            int layer = 30;
            // 펫 일러늩트 출력
            if( bgObjects != null && bgObjects.Length > 0 ) 
            {
                for( int i=0, icnt=bgObjects.Length; i<icnt; ++i )
                    NGUITools.SetLayer(bgObjects[i], layer);
            }              

            NGUITools.SetLayer(player.gameObject, layer);

            if (inLobby)
            {
                player.cachedCharacterEquipment.syncEffectLayerCharacter();
                player.costumeController.syncEffectLayerCharacter();
                float rotAngle = player.cachedTransform.localRotation.eulerAngles.y;
                // Adds the template's inventoryStandAngle to the model's current yaw.
                player.setLocalRotation(Quaternion.Euler(new Vector3(0f, rotAngle + player.playerTemplate.inventoryStandAngle, 0f)));
            }

            if (fitUIHeight)
            {
                adjustResolutionFitUI();
                // The model shrinks as the camera moves out: at ratio 1.33 its scale becomes 0.75
                // of what it was.
                player.transform.localScale /= offsetRatio;
            }
            else
            {
                adjustResolution();
            }

            if (inLobby)
            {
                HomeRotate homeRotate = player.gameObject.AddComponent<HomeRotate>();
                if (null != homeRotate)
                {
                    homeRotate.setEntityCamera(entityCamera);
                }

                AvatarLookAt avatarLookAt = player.gameObject.AddComponent<AvatarLookAt>();
                avatarLookAt.lookAt(entityCamera.transform);

                // Pitch-zoom targeting is wired only for event types above JustVerticalRotation,
                // and for players only in the lobby.
                if (AllowEventType.JustVerticalRotation < allowEventType)
                {
                    CameraPitchZoom cameraPitchZoom = entityCamera.gameObject.GetComponent<CameraPitchZoom>();
                    if (null != cameraPitchZoom)
                    {
                        cameraPitchZoom.setTarget(player.cachedTransform);
                    }
                }
            }
        }

        public void loadNpc(DataCode.Value npcCode, bool inLobby = false, AllowEventType allowEventType = AllowEventType.JustVerticalRotation, bool fitUIHeight = false, float spawnPos = -1000, int layer = 30, int level = 1)
        {
            if (!entityCamera.gameObject.activeInHierarchy) return;

            // A non-pet NPC with the same code is kept as it is; pets are always reloaded.
            Npc preNpc = _loadedEntity as Npc;
            if( preNpc != null && preNpc.npcTemplate.npcCode == npcCode && preNpc.npcTemplate.npcType != NpcType.Value.Pet )
                return;

            // Unloading and moving the parent happen before the code type check, so an invalid
            // code or a missing prefab leaves nothing shown.
            unLoad();
            
            _transform.parent.position = new Vector3(0, spawnPos, 0);

            if ( !DataCode.compareType( npcCode, CodeType.Value.Npc ) &&
                 !DataCode.compareType( npcCode, CodeType.Value.Pet ) )
                return;

            var prefab = MonoSingleton<ResourceManager>.instance.loadNpcPrefab(npcCode, false);
            if (prefab == null) return;
            var instantiated = GameObject.Instantiate(prefab) as GameObject;
            var npc = instantiated.GetComponent<Npc>();
            npc.initializeForGui(npcCode, _transform, level);

            // Mythic-grade NPCs get the mythic effect only in lobby use.
            if (inLobby && NpcCode.getNpcGrade(npcCode) == ItemGrade.Value.Mythic)
                npc.cachedCharacterFx.attachMythEffects("fx_character_mythic/5/1");

            bool isPet = (npc.npcTemplate.npcType == NpcType.Value.Pet);
            PetTemplate petTemplate = BaseDataTable<PetTable, PetTemplate, DataCode.Value>.instance.getTemplateByNpcCode( npcCode);
            // In lobby use, a pet whose template has a non-empty grade effect gets that effect in
            // addition to any mythic effect.
            if( petTemplate != null && isPet && inLobby && petTemplate.gradeEffect != string.Empty )
            {
                npc.cachedCharacterFx.attachMythEffects(petTemplate.gradeEffect);
            }

            _loadedEntity = npc;

            if ( justCalculation )
                return;

            // 펫 일러늩트 출력
            if( bgObjects != null && bgObjects.Length > 0 ) 
            {
                // Background objects always go to layer 30, while the NPC uses the layer argument,
                // which defaults to 30.
                for( int i=0, icnt=bgObjects.Length; i<icnt; ++i )
                    NGUITools.SetLayer(bgObjects[i], 30);
            }
            
            NGUITools.SetLayer(npc.gameObject, layer);

            if (inLobby)
            {
                npc.cachedCharacterEquipment.syncEffectLayerCharacter();                  
                float rotAngle = npc.cachedTransform.localRotation.eulerAngles.y;
                npc.setLocalRotation(Quaternion.Euler(new Vector3(0, rotAngle + npc.npcTemplate.inventoryStandAngle, 0)));
            }   

            if (fitUIHeight)
            {
                adjustResolutionFitUI();
                npc.transform.localScale /= offsetRatio;
            }
            else
            {
                adjustResolution();
            }

            // Unlike loadPlayer, NPCs get HomeRotate whenever input is allowed, not only in the
            // lobby; NoOne stops the load here.
            if (AllowEventType.NoOne == allowEventType)
                return;

            HomeRotate homeRotate = npc.gameObject.AddComponent<HomeRotate>();
            if (null != homeRotate)
            {
                homeRotate.setEntityCamera(entityCamera);
            }

            if (AllowEventType.JustVerticalRotation < allowEventType)
            {
                CameraPitchZoom cameraPitchZoom = entityCamera.gameObject.GetComponent<CameraPitchZoom>();
                if (null != cameraPitchZoom)
                {
                    cameraPitchZoom.setTarget(npc.transform);
                }
            }
        }
    }
}
