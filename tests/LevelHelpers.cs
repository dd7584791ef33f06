using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Utils;

namespace xna.Tests
{
    // Shorthands for a level's protected state and for the player's moves in a level.
    public static class LevelHelpers
    {
        /// <summary>
        /// Each shorthand reads a field by its name as a string, so the names must match the
        /// level's own field names.
        /// </summary>
        public static int Bank(this Level level) { return level.Get<int>("bank"); }
        public static List<Tower> Towers(this Level level) { return level.Get<List<Tower>>("towers"); }
        public static List<Enemy> Enemies(this Level level) { return level.Get<List<Enemy>>("enemies"); }
        public static List<ScoringZone> Zones(this Level level) { return level.Get<List<ScoringZone>>("scoring_zones"); }
        public static Vector2 Cursor(this Level level) { return level.Get<Vector2>("cursor_pos"); }

        // Builds the tower selected on the build wheel at the cursor.
        public static void Build(this TestGame game)
        {
            // Build and confirm go in one press, so the tower is placed without a separate confirm
            // step.
            game.Press(c => { c.build = true; c.confirm = true; });
        }

        // Puts an enemy of the given type into the level, aiming at the given zones.
        public static Enemy AddEnemy(this TestGame game, Type type, float x, float y, List<ScoringZone> zones = null)
        {
            // With no zones given, the enemy aims at all of the level's current scoring zones.
            var enemy = EnemyUtils.GetEnemy(type, game.Loaded, x, y, zones ?? game.Level.Zones());
            game.Level.Enemies().Add(enemy);
            return enemy;
        }

        // Leaves the current wave, made the level's last, with nothing more to spawn.
        public static void ClearLastWave(this Level level)
        {
            // Waves hold groups, and groups hold enemy types. Emptying the last wave's groups
            // leaves nothing to spawn, which the level treats as its final wave.
            var waves = level.Get<List<List<List<Type>>>>("waves");
            level.Set("current_wave", waves.Count - 1);
            waves[waves.Count - 1].Clear();
        }

        // The power wheel held in a direction until the power can be used, then used.
        public static void UsePower(this TestGame game, Action<ControllerUtils> direction)
        {
            // Seven steps of 0.1 s hold the wheel for 0.7 s before the confirm.
            for (int i = 0; i < 7; i++)
            {
                game.Input(c => { c.power = true; direction(c); }, 0.1f);
            }
            game.Press(c => { c.power = true; c.confirm = true; });
        }
    }
}
