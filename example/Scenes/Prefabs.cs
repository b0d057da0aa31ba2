// The prefabs the scenes and scripts instantiate: network client, room button, character with its handlers, ability
// launcher and missiles, bullet, the Resources "Immortality" and "ChargeText", the map icon and the chat line.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Static references that CreatePrefabs fills in, each assigned once. Other code of this
        /// partial class reads them when it instantiates scenes, so CreatePrefabs has to run before
        /// any of them is used.
        /// </summary>
        private static GameObject networkClientPrefab, characterPrefab, launcherPrefab, immortalityPrefab, chargeTextPrefab;
        private static JoinRoomButton joinRoomButtonPrefab;
        private static Bullet bulletPrefab;
        private static Component userMapIconPrefab;
        private static Text chatLinePrefab;

        /// <summary>
        /// Builds the prefabs in a fixed order. The launcher is created before the character
        /// because Character() reads launcherPrefab when it wires up AbilityHandler.
        /// </summary>
        private static void CreatePrefabs()
        {
            // NetworkClient configures and returns the same GameObject, so its result can go
            // straight into Prefab.
            networkClientPrefab = Prefab(NetworkClient(Go("NetworkClient")));

            GameObject join = Go("JoinRoomButton");
            join.AddComponent<Image>();
            // The JoinRoomButton component is kept as the prefab reference, and it stays on the
            // object that Prefab(join) registers below.
            joinRoomButtonPrefab = join.AddComponent<JoinRoomButton>();
            joinRoomButtonPrefab.buttonText = Label(join, "Text", "");
            // The button's click is routed to the component's OnButtonPressed, so each copy of the
            // button calls its own handler.
            join.AddComponent<Button>().onClick.AddListener(joinRoomButtonPrefab.OnButtonPressed);
            Prefab(join);

            launcherPrefab = Prefab(Launcher());
            characterPrefab = Prefab(Character());
            specialBotPrefab = Prefab(SpecialBot());

            GameObject bullet = Go("Bullet");
            bullet.AddComponent<Rigidbody>();
            SphereCollider sphere = bullet.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            // The trigger sphere ships disabled, so a bullet raises no trigger events until its
            // collider is enabled.
            sphere.enabled = false;
            bulletPrefab = bullet.AddComponent<Bullet>();
            // Fields are assigned by name through Set, which gives the bullet an explosionForce of
            // 10.
            Set(bulletPrefab, "explosionForce", 10f);
            Prefab(bullet);

            // Immortality and ChargeText are built as plain GameObjects and are not passed through
            // Prefab. Immortality carries its tag and a trigger sphere, and ChargeText holds its
            // TextMesh on a child named Text.
            immortalityPrefab = Go("Immortality");
            immortalityPrefab.tag = "Immortality";
            immortalityPrefab.AddComponent<SphereCollider>().isTrigger = true;
            chargeTextPrefab = Go("ChargeText");
            Go("Text", chargeTextPrefab).AddComponent<TextMesh>();

            GameObject icon = Go("UserIcon");
            // Adding a RectTransform replaces the plain Transform, so the icon can be laid out as
            // a UI element.
            icon.AddComponent<RectTransform>();
            MessageView(icon);
            // The map icon view is added by type name, and its icon Image and two sprites are then
            // set by field name.
            userMapIconPrefab = Add(icon, "UserMapIconView");
            Set(userMapIconPrefab, "icon", icon.AddComponent<Image>());
            Set(userMapIconPrefab, "RedSprite", Blank("red"));
            Set(userMapIconPrefab, "BlueSprite", Blank("blue"));
            Prefab(icon);

            // Text is added to the object that Prefab returns, and the Text component becomes the
            // reference for chat lines.
            chatLinePrefab = Prefab(Go("ChatLine")).AddComponent<Text>();
        }

        private static GameObject Prefab(GameObject go)
        {
            return EngineHost.MakePrefab(go);
        }

        // NetworkClient with its echo listener, or (Options.Photon) PhotonServer on the Photon client stand-in, whose
        // peer keeps its own connection alive: PhotonServer connects only for ConnectToLocalServer (localhost:5055).
        private static GameObject NetworkClient(GameObject go)
        {
            // With options.Photon set, only PhotonServer is added, so the echo listener is left
            // out.
            if (options.Photon)
            {
                go.AddComponent<PhotonServer>().connectionType = ConnectionTypeEnum.ConnectToLocalServer;
            }
            else
            {
                var client = go.AddComponent<NetworkClient>();
                // Without Photon, options.LocalServer decides the connection: true gives
                // ConnectToLocalServer and false gives FindServer.
                client.connectionType = options.LocalServer ? ConnectionTypeEnum.ConnectToLocalServer : ConnectionTypeEnum.FindServer;
                go.AddComponent<EchoListener>();
            }
            // DataOperationsHandler is added in both branches.
            go.AddComponent<DataOperationsHandler>();
            return go;
        }

        private static MessageView MessageView(GameObject parent)
        {
            GameObject go = Go("Message", parent);
            MessageView view = go.AddComponent<MessageView>();
            // The message and user-name labels are children named Text and Name on the Message
            // object, and they are assigned by field name.
            Set(view, "message", Label(go, "Text", ""));
            Set(view, "userName", Label(go, "Name", ""));
            // The view starts inactive, so a new icon shows no message until the view is
            // activated.
            go.SetActive(false);
            return view;
        }

        // Root: tag Player, layer Player; handlers, CharacterController, CapsuleCollider, NetworkView and its listeners.
        // Children: ModelView/Model (Animator, AnimatorView; skins), AbilityHandler (AbilityView), Info, particles, sounds.
        private static GameObject Character()
        {
            GameObject root = Go("Character");
            root.tag = "Player";
            // NameToLayer returns -1 when no layer named Player is defined, so the project has to
            // define that layer.
            root.layer = LayerMask.NameToLayer("Player");
            root.AddComponent<CharacterController>().height = 1.7f; // stands 0.85 above the ground, where SlopeHandler puts it
            root.AddComponent<CapsuleCollider>();

            GameObject modelView = Go("ModelView", root);
            GameObject model = Go("Model", modelView);
            Animator animator = model.AddComponent<Animator>();
            // Parameter names are registered exactly as written, so any code that sets them must
            // use the same strings. There are seven bools, one float, and the two triggers below.
            foreach (string name in new[] { "isInAir", "Wall", "isKnokedOut", "isTackle", "sprint", "Victory", "Loose" })
                animator.AddParameter(name, AnimatorControllerParameterType.Bool);
            animator.AddParameter("PositionY", AnimatorControllerParameterType.Float);
            animator.AddParameter("Jump", AnimatorControllerParameterType.Trigger);
            animator.AddParameter("Slide", AnimatorControllerParameterType.Trigger);
            // Six empty children, Skin0 through Skin5, sit under Model.
            for (int i = 0; i < 6; i++)
                Go("Skin" + i, model);
            AnimatorView animatorView = model.AddComponent<AnimatorView>();
            ModelView modelViewScript = modelView.AddComponent<ModelView>();

            GameObject abilities = Go("AbilityHandler", root);
            // This is the reason launcherPrefab has to be built first. If it were not,
            // AbilityHandler would receive a null launcher.
            Set(abilities.AddComponent<AbilityHandler>(), "launcherPrefab", launcherPrefab);
            AbilityView abilityView = abilities.AddComponent<AbilityView>();

            GameObject info = Go("Info", root, new Vector3(0, 1.5f, 0));
            TextMesh userName = info.AddComponent<TextMesh>();
            NextAbilityView next = info.AddComponent<NextAbilityView>();
            Set(next, "icon", Go("Icon", info).AddComponent<SpriteRenderer>());
            var sprites = new List<Sprite>();
            // Enum.GetValues returns the members sorted by value, so abilitySprites gets one
            // placeholder sprite per AbilityType, in that order.
            foreach (AbilityType type in System.Enum.GetValues(typeof(AbilityType)))
                sprites.Add(Blank(type.ToString()));
            Set(next, "abilitySprites", sprites);

            Go("SprintParticles", root).AddComponent<ParticleSystem>();
            Go("TackleParticles", root).AddComponent<ParticleSystem>();

            CharacterSoundView sounds = root.AddComponent<CharacterSoundView>();
            GameObject soundGroup = Go("Sounds", root);
            // Every public field of type SoundController gets a Sound child under Sounds. The
            // field's name is parsed as a SoundController.AssetName member, so a field whose name
            // matches no member makes Enum.Parse throw.
            foreach (var field in typeof(CharacterSoundView).GetFields())
                if (field.FieldType == typeof(SoundController))
                    field.SetValue(sounds, Sound(soundGroup, field.Name, (SoundController.AssetName)System.Enum.Parse(typeof(SoundController.AssetName), field.Name)));

            root.AddComponent<Character>();
            root.AddComponent<CollisionDetectionHandler>();
            root.AddComponent<GravityHandler>();
            root.AddComponent<FlipHandler>();
            root.AddComponent<JumpHandler>();
            root.AddComponent<TacklingHandler>();
            root.AddComponent<WallHandler>();
            root.AddComponent<SlopeHandler>();
            root.AddComponent<SprintHandler>();
            root.AddComponent<InertiaHandler>();
            root.AddComponent<ExplosionReceiver>();
            root.AddComponent<ForceAreaHandler>();
            root.AddComponent<JumpPlatformHandler>();
            root.AddComponent<PlatformHandler>();
            root.AddComponent<LifeHandler>();
            Add(root, "ImmortalityHandler");
            root.AddComponent<ManaHandler>();
            root.AddComponent<CrateCollisionHandler>();
            root.AddComponent<DistanceHandler>();
            root.AddComponent<CharacterAI>();
            // The TransformView is kept so its position sync can be set to Lerp and it can be
            // listed below.
            TransformView transformView = root.AddComponent<TransformView>();
            Set(transformView, "positionSyncType", InterpolationTypeEnum.Lerp);

            NetworkView view = root.AddComponent<NetworkView>();
            // The NetworkView notifies five listeners: the transform, the animator, the model, the
            // ability views and the sounds built above.
            view.listeners = new NetworkViewBehaviour[] { transformView, animatorView, modelViewScript, abilityView, sounds };
            view.userNameText = userName;
            view.userAbilityView = next;
            return root;
        }

        // AbilityLauncher with one charge prefab per ability the spawn points hand out.
        private static GameObject Launcher()
        {
            GameObject launcher = Go("Launcher");
            AbilityLauncher script = launcher.AddComponent<AbilityLauncher>();
            // The list is filled in this order: Rocket, Bomb, BlinkOrb, Tornado, Hook, Shield,
            // Teleport, Lighting. That makes eight charges.
            var charges = new List<ChargeObject>();
            charges.Add(Charge(AbilityType.Rocket, Missile<Missile>("Rocket")));
            charges.Add(Charge(AbilityType.Bomb, Missile<Bomb>("Bomb")));
            charges.Add(Charge(AbilityType.BlinkOrb, Missile<Missile>("BlinkOrb")));

            // Missile<T> has already passed the tornado through Prefab. The collider, particle
            // children and sound below are added to the object it returned.
            GameObject tornado = Missile<AbilityTornado>("Tornado");
            tornado.AddComponent<CapsuleCollider>().enabled = false;
            AbilityTornado tornadoScript = tornado.GetComponent<AbilityTornado>();
            tornadoScript.particleEffectStart = Go("Start", tornado).AddComponent<ParticleSystem>();
            tornadoScript.particleEffectMove = Go("Move", tornado).AddComponent<ParticleSystem>();
            tornadoScript.particleEffectEnd = Go("End", tornado).AddComponent<ParticleSystem>();
            Sound(Go("Sound", tornado), "Hit", SoundController.AssetName.tornadoHit);
            charges.Add(Charge(AbilityType.Tornado, tornado));

            // The hook is assembled by hand rather than through Missile<T>. It gets no Ability
            // tag, but it carries a TransformView and a LineRenderer trail, and it is passed to
            // Prefab explicitly.
            GameObject hook = Go("Hook");
            Go("Trail", hook).AddComponent<LineRenderer>();
            hook.AddComponent<Rigidbody>();
            hook.AddComponent<SphereCollider>().isTrigger = true;
            hook.AddComponent<TransformView>();
            hook.AddComponent<AbilityHook>();
            GameObject hookSound = Go("Sound", hook);
            Sound(hookSound, "Hit", SoundController.AssetName.hookHit);
            Sound(hookSound, "HitChar", SoundController.AssetName.hookHitChar);
            charges.Add(Charge(AbilityType.Hook, Prefab(hook)));

            GameObject shield = Missile<AbilityShield>("Shield");
            shield.tag = "Shield";
            shield.transform.localScale = Vector3.one * 2.5f; // a sphere around the runner, larger than its capsule, so it meets crates and missiles first
            // The shield's capsule starts disabled, like the tornado's.
            shield.AddComponent<CapsuleCollider>().enabled = false;
            charges.Add(Charge(AbilityType.Shield, shield));

            GameObject teleport = Missile<AbilityTeleport>("Teleport");
            Go("Start", teleport).AddComponent<ParticleSystem>();
            Go("End", teleport).AddComponent<ParticleSystem>();
            charges.Add(Charge(AbilityType.Teleport, teleport));
            charges.Add(Charge(AbilityType.Lighting, Missile<Missile>("Lightning")));
            Set(script, "chargesList", charges);
            return launcher;
        }

        /// <summary>
        /// The constraint means Bomb, AbilityTornado, AbilityShield and AbilityTeleport are all
        /// Missile types. Each missile gets the Ability tag, a Rigidbody and a trigger sphere
        /// before it is made a prefab.
        /// </summary>
        private static GameObject Missile<T>(string name) where T : Missile
        {
            GameObject missile = Go(name);
            missile.tag = "Ability";
            missile.AddComponent<Rigidbody>();
            missile.AddComponent<SphereCollider>().isTrigger = true;
            missile.AddComponent<T>();
            return Prefab(missile);
        }

        private static ChargeObject Charge(AbilityType type, GameObject prefab)
        {
            // Pairs an ability type with its prefab, and AbilityLauncher receives the list through
            // its chargesList field.
            return new ChargeObject { type = type, ability = prefab };
        }
    }
}
