/*
 * Extension methods that set a ParticleSystem's start colour for a player and can then play it.
 * PlayWithPlayerColor calls SetPlayerColor, which maps the player through GetColor and passes the
 * result to SetStartColor.
 */
using UnityEngine;


namespace CalveNor.Shared.NPlayers
{
    public static class ParticleSystemExtension
    {
        public static void PlayWithPlayerColor(this ParticleSystem particle, Player player, float alpha = 1)
        {
            particle.SetPlayerColor(player, alpha);
            particle.Play();
        }
        
        public static void SetPlayerColor(this ParticleSystem particle, Player player, float alpha = 1)
        {
            particle.SetStartColor(player.GetColor(), alpha);
        }

        /// <summary>
        /// Alpha defaults to 1, a fully opaque start colour.
        /// </summary>
        public static void SetStartColor(this ParticleSystem particle, Color color, float alpha = 1)
        {
            var newGradient = new Gradient
            {
                alphaKeys = new [] {new GradientAlphaKey(alpha, 0)},
                colorKeys = new [] {new GradientColorKey(color, 0)}
            };
            var mainModule = particle.main;
            // White gets a plain colour instead of the one-key gradient, so alpha is ignored for
            // it; e.g. Green with alpha 0.5 maps to white and still starts fully opaque.
            if(color == Color.white)
                mainModule.startColor = new ParticleSystem.MinMaxGradient(Color.white);
            else
            {
                mainModule.startColor = new ParticleSystem.MinMaxGradient(newGradient);
            }
        }
    }
}
