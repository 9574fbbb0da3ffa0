/*
 * Declares the sound contract: a per-frame Update, Play returning an XNA Cue, Stop by Cue or by
 * name, and activation toggles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Incursion
{
    public interface ISound
    {
        void Update(GameTime gameTime);
        Cue Play(string Name);
        void Stop(Cue cue);
        void Stop(string cue);
        void Activate();
        void Deactivate();
    }
}
