/*
 * Tracks each sound instance it starts so it can clean them up, stop them or query them later.
 * Play creates an instance, sets its volume lowered by volume_adjust, and starts it. It then
 * records the instance and its effect at the same index in two parallel lists. Update disposes
 * stopped instances and removes both entries. Stop and IsPlaying search from the newest entry back
 * for a given effect.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Utils {
    public class SoundUtils {
        protected List<SoundEffectInstance> instances;
        protected List<SoundEffect> effects;

        /// <summary>
        /// This is subtracted from every requested volume. For example, 0.5 plays at 0.35, and the
        /// one-argument Play uses 0.85.
        /// </summary>
        public float volume_adjust = 0.15F;

        public SoundUtils() {
            instances = new List<SoundEffectInstance>();
            effects = new List<SoundEffect>();
        }

        public void Update() {
            // Walks backward so removals keep the remaining indices valid. The same index is
            // removed from both lists so they stay paired.
            for (int i = instances.Count - 1; i >= 0; i--) {
                SoundEffectInstance instance = instances[i];
                if (instance.State == SoundState.Stopped) {
                    instance.Dispose();
                }
                if (instance.IsDisposed) {
                    instances.RemoveAt(i);
                    effects.RemoveAt(i);
                }
            }
        }
        protected SoundEffectInstance Create(SoundEffect effect) {
            SoundEffectInstance instance;
            try {
                instance = effect.CreateInstance();
            } catch (InstancePlayLimitException) {
                Console.WriteLine("EXCEPTION: Sound effect limit reached.");
                instance = null;
            }
            return instance;
        }
        public void Play(SoundEffect effect) {
            SoundEffectInstance instance = Create(effect);
            if (instance != null) {
            instance.Volume = 1F - volume_adjust;
            instance.Play();
            instances.Add(instance);
            effects.Add(effect);
            }
        }
        public void Play(SoundEffect effect, float volume) {
            SoundEffectInstance instance = Create(effect);
            if (instance != null) {
            instance.Volume = volume - volume_adjust;
            instance.Play();
            instances.Add(instance);
            effects.Add(effect);
            }
        }
        /// <summary>
        /// Acts only on the most recent instance of the effect, then stops searching, even if that
        /// instance had already stopped.
        /// </summary>
        public void Stop(SoundEffect effect) {
            for (int i = effects.Count - 1; i >= 0; i--) {
                if (effect == effects[i]) {
                    SoundEffectInstance instance = instances[i];
                    if (instance.State != SoundState.Stopped) {
                        instance.Stop();
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// True when any tracked instance of the effect is not stopped, which includes paused
        /// instances.
        /// </summary>
        public bool IsPlaying(SoundEffect effect) {
            for (int i = effects.Count - 1; i >= 0; i--) {
                if (effect == effects[i]) {
                    SoundEffectInstance instance = instances[i];
                    if (instance.State != SoundState.Stopped) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
