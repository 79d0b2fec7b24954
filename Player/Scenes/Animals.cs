/*
 * Builds in code the placeholder animals that the scenes' scripts read. AnimalBody gives a zoo or
 * globe animal its model, clips, voice, spell type and a capsule collider, all scaled by Size.
 * AnimalPrefab adds behaviour, zoom and shadow to that body for the zoo. AnimalManagerPrefab
 * stores one such prefab per kind. Spells and Factory build the spell prefabs and the factory that
 * splits kinds into ground animals and birds. Kind names from KindName are matched against field
 * and enum names, so each kind needs a matching manager field and spell type.
 */
using System;
using UnityEngine;

namespace Player
{
	// Placeholder animals, one per AnimalDefine.eKind: no art, only the components and clip names
	// their scripts read.
	public static partial class Scenes
	{
		internal static readonly AnimalDefine.eKind[] Birds = {
			AnimalDefine.eKind.eAnimal_Eagle, AnimalDefine.eKind.eAnimal_Owl, AnimalDefine.eKind.eAnimal_Parrot };

		/// <summary>
		/// Strips the enum prefix, so eAnimal_Whale gives "Whale"; the result builds object names,
		/// the manager's field name and the spell type name.
		/// </summary>
		internal static string KindName(AnimalDefine.eKind kind) { return kind.ToString().Substring("eAnimal_".Length); }

		static bool IsBird(AnimalDefine.eKind kind) { return Array.IndexOf(Birds, kind) >= 0; }

		// Size class: small kinds 1, large ones 2, the whale 3.
		static float Size(AnimalDefine.eKind kind)
		{
			// One value drives the collider, createRadius and every zoom distance, so changing a
			// kind's class rescales all of them together.
			switch (kind)
			{
				case AnimalDefine.eKind.eAnimal_Whale: return 3f;
				case AnimalDefine.eKind.eAnimal_Elephant:
				case AnimalDefine.eKind.eAnimal_Giraffe:
				case AnimalDefine.eKind.eAnimal_Hippo:
				case AnimalDefine.eKind.eAnimal_Rhino: return 2f;
				default: return 1f;
			}
		}

		// The body shared by zoo and globe animals: a model with the motion clips, voice, spell
		// type and a capsule collider.
		static void AnimalBody(GameObject go, AnimalDefine.eKind kind)
		{
			string name = KindName(kind);
			GameObject model = Obj(name + "Model", go);
			Animation anim = Add<Animation>(model);
			anim.AddClip(new AnimationClip("an000_xx", 2f, WrapMode.Loop));
			anim.AddClip(new AnimationClip("an001_xx", 1f, WrapMode.Loop));
			anim.AddClip(new AnimationClip("an002_xx", 0.7f, WrapMode.Loop));
			anim.AddClip(new AnimationClip("an010_xx", 3f, WrapMode.Default));
			anim.AddClip(new AnimationClip("an011_xx", 2.5f, WrapMode.Default));
			anim.AddClip(new AnimationClip("an012_xx", 4f, WrapMode.Default));
			Add<AnimalMotion>(go).model = model;
			Add<AudioSource>(go);
			AnimalSound sound = Add<AnimalSound>(go);
			sound.mAudioClipArray = new AudioClip[5];
			for (int i = 0; i < 5; i++) { sound.mAudioClipArray[i] = new AudioClip(name + "Voice" + i); }
			// Parses "e" plus the kind name, ignoring case, so Whale looks up "eWhale"; Enum.Parse
			// throws if eSpellType has no member with that name.
			Add<SpellInfo>(go).type = (AnimalDefine.eSpellType)Enum.Parse(typeof(AnimalDefine.eSpellType), "e" + name, true);
			CapsuleCollider col = Add<CapsuleCollider>(go);
			// For the whale, size 3 gives radius 1.5 and height 4.5, and centre y 2.25 puts the
			// capsule's bottom at the object's origin.
			col.radius = Size(kind) * 0.5f;
			col.height = Size(kind) * 1.5f;
			col.center = new Vector3(0, col.height * 0.5f, 0);
		}

		static GameObject AnimalPrefab(AnimalDefine.eKind kind)
		{
			GameObject go = Prefab(KindName(kind));
			AnimalBody(go, kind);
			AnimalBehaviour ab = Add<AnimalBehaviour>(go);
			ab.kind = kind;
			ab.createRadius = Size(kind);
			// Birds get walk 2 and run 6, every other kind walk 1 and run 4.
			ab.walkSpd = IsBird(kind) ? 2f : 1f;
			ab.runSpd = IsBird(kind) ? 6f : 4f;
			ZoomInfo zoom = Add<ZoomInfo>(go);
			zoom.targetHeight = zoom.targetHeight_Side = Size(kind);
			zoom.cameraToTargetLen = Size(kind) * 4f;
			zoom.cameraToTargetLen_Side = Size(kind) * 6f;
			// Fill writes into the arrays ZoomInfo already holds, in place, so their lengths come
			// from ZoomInfo and a null array would throw here.
			foreach (float[] a in new[] { zoom.tgtHeight_SP, zoom.tgtHeight_SP_Side }) { Fill(a, Size(kind)); }
			foreach (float[] a in new[] { zoom.camHeight_SP, zoom.camHeight_SP_Side }) { Fill(a, 1.5f); }
			foreach (float[] a in new[] { zoom.camToTgtLen_SP, zoom.camToTgtLen_SP_Side }) { Fill(a, Size(kind) * 5f); }
			GameObject shadow = Obj(KindName(kind) + "Shadow", go);
			shadow.transform.localPosition = new Vector3(0, 0.02f, 0);
			// The shadow sits 0.02 above the animal's origin.
			Add<ShadowBase>(shadow).appendTransPos = go.transform;
			return go;
		}

		static void Fill(float[] a, float v) { for (int i = 0; i < a.Length; i++) { a[i] = v; } }

		// A fresh install has only the kinds that no pack or service unlocks.
		static GameObject AnimalManagerPrefab()
		{
			GameObject go = Prefab("AnimalPrefabManager");
			AnimalPrefabManager m = Add<AnimalPrefabManager>(go);
			// Assumes kinds are numbered 0 up to eAnimal_Max with no gaps. GetField finds only
			// public fields; for Whale it looks up "mWhalePrefab", and a missing field returns
			// null, so SetValue throws.
			for (int i = 0; i < (int)AnimalDefine.eKind.eAnimal_Max; i++)
			{
				AnimalDefine.eKind kind = (AnimalDefine.eKind)i;
				typeof(AnimalPrefabManager).GetField("m" + KindName(kind) + "Prefab").SetValue(m, AnimalPrefab(kind));
			}
			m.mElephantFlag = true;
			m.mParrotFlag = true;
			m.mZebraFlag = true;
			return go;
		}

		// The birth effect: particles that stop emitting and then remove themselves.
		static GameObject BirthEffect()
		{
			GameObject go = Prefab("BirthEffect");
			Add<ParticleEmitter>(go);
			Add<DestroyParticle>(go);
			return go;
		}

		// One spell (the animal's name) per AnimalDefine.eSpellType, with its voice and a short
		// sparkle that removes itself.
		static SpellManage Spells(GameObject go)
		{
			SpellManage sm = Add<SpellManage>(go);
			sm.lifeSec = 5f;
			// Enum.GetNames returns names in order of value, so prefabArray[i] holds the spell for
			// the i-th spell type; Substring(1) drops the leading "e".
			string[] names = System.Enum.GetNames(typeof(AnimalDefine.eSpellType));
			sm.prefabArray = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				GameObject spell = Prefab("Spell" + names[i].Substring(1));
				GameObject model = Obj(spell.name + "Model", spell);
				Animation anim = Add<Animation>(model);
				anim.AddClip(new AnimationClip("an000_xx", 1f, WrapMode.Once));
				anim.AddClip(new AnimationClip("an001_xx", 2f, WrapMode.Loop));
				SpellMotion motion = Add<SpellMotion>(spell);
				motion.model = model;
				// SE adds an AudioSource and four clips, Voice<name>0 to Voice<name>3.
				motion.spellAudio = SE(spell, "Voice" + names[i].Substring(1), 4);
				GameObject sparkle = Obj(spell.name + "Sparkle", spell);
				Add<ParticleEmitter>(sparkle);
				Add<DestroyTimer>(sparkle);
				sm.prefabArray[i] = spell;
			}
			return sm;
		}

		static AnimalFactory Factory(GameObject go, bool createFirst)
		{
			AnimalFactory f = Add<AnimalFactory>(go);
			f.createFirst = createFirst;
			// Each factory gets a new birth effect prefab of its own.
			f.effectBirth = BirthEffect();
			System.Collections.Generic.List<AnimalDefine.eKind> ground = new System.Collections.Generic.List<AnimalDefine.eKind>();
			for (int i = 0; i < (int)AnimalDefine.eKind.eAnimal_Max; i++)
			{
				if (!IsBird((AnimalDefine.eKind)i)) { ground.Add((AnimalDefine.eKind)i); }
			}
			// Ground kinds are every kind not in Birds, in enum order; birdKindArray is the Birds
			// array itself, not a copy.
			f.animalKindArray = ground.ToArray();
			f.birdKindArray = Birds;
			return f;
		}
	}
}
