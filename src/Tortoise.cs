/*
 * A slow enemy with 1000 health that derives straight from Enemy, so it has no particles and no
 * attack sound.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Utils;

namespace xna {
    public class Tortoise: Enemy {
        public Tortoise(LoadedContent loaded, float x, float y, List<ScoringZone> scoring_zones) : base(loaded, loaded.tortoise, null, x, y, scoring_zones) {
			raw_speed = 20;
			reward = 180;
			scoring_damage = 500;
			health = 1000;
		}
	}
}
