using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameLibrary;

namespace Incursion
{
    /// <summary>
    /// A Refugee is a person that is "rescued" from a war zone by the player
    /// </summary>
    public class Refugee : Person
    {
        private IRefugeeManager refugeeManager;

        public bool isGuard; // determines if the Refugee is a Guard

        public const int MAX_TUNNEL_LENGTH = 10;
        public const int TUNNELING_COST = 50;

        private Icon image;

        private bool selected; // determines if the person is the one selected by the player

        private bool digThisFrame; // determines if the person should dig this frame

        public Enums.State CurrentRefugeeState
        {
            get
            {
                return personState;
            }
            set
            {
                personState = value;
                switch ( personState )
                {
                    case Enums.State.Standing:
                        break;
                    case Enums.State.Running:
                        break;
                }
            }
        }

        public Enums.RefugeeType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public bool IsGuard
        {
            get
            {
                return isGuard;
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        public bool SpecialActionTriggered
        {
            get
            {
                return specialActionTriggered;
            }
            set
            {
                specialActionTriggered = value;
            }
        }

        private Vector2 haloPosition = new Vector2( 1 , 125 );

        public Refugee(Vector2 initialPosition, Enums.RefugeeType refugeeType) : base(initialPosition)
        {
            type = refugeeType;
            SetIconImage();
            if (refugeeType == Enums.RefugeeType.Sprinter)
            {
                speed = RUNNING_SPEED;
            }

            digThisFrame = false;

            // Needs the refugee manager registered as a service before any Refugee is built, since
            // its texture row is read straight away.
            refugeeManager = (IRefugeeManager)Game1.game.Services.GetService( typeof( IRefugeeManager ) );
            texturePositionY = refugeeManager.RefugeeTextureY;
        }

        private void SetIconImage()
        {
            switch ( type )
            {
                case Enums.RefugeeType.Digger:
                    path = "Icons/shovel";
                    break;
                case Enums.RefugeeType.Sprinter:
                    path = "Icons/shoe";
                    break;
                case Enums.RefugeeType.Snipper:
                    path = "Icons/shears";
                    break;
                case Enums.RefugeeType.MineSweeper:
                    path = "Icons/detector";
                    break;
            }

            // Types with no case above leave path unset, so they get no icon and Draw skips it.
            if ( path != null )
            {
                image = new Icon( device ,
                                  content ,
                                  new Vector2( ( ( int ) Position.X - world.ViewPortX * world.TileWidth ) , ( ( int ) Position.Y - world.ViewPortY * world.TileHeight ) ) ,
                                  this ,
                                  path );
            }
        }

        /// <summary>
        /// Update the refugee
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update( GameTime gameTime )
        {
            // Check if the special action was triggered and isn't already doing something and react accordingly
            if ( specialActionTriggered && !transitioning )
            {
                PerformSpecialAction();
            }

            // Check if the unit is controlled, is a digger, is below ground, has enough money, and isn't already in the middle of digging
            if ( !transitioning && manualMoveInitiated && this.Type == Enums.RefugeeType.Digger && underground && headsUpDisplay.Score.number >= TUNNELING_COST )
            {
                digThisFrame = true;
            }

            // Runs Person's update between setting the dig flag and acting on it, so the tunnel is
            // laid on whatever square GridSquare holds after this frame's movement.
            base.Update( gameTime );

            // If the digging flag is set, check if there is a tunnel over this square already
            if ( digThisFrame )
            {
                // If there is no tunnel over this square, build one and charge the player the cost of digging
                if ( world.GetTunnelMapSquare( GridSquare ) == ( int ) Enums.TunnelParts.NONE )
                {
                    world.ConstructTunnel( GridSquare );
                    headsUpDisplay.Score.number -= TUNNELING_COST;
                }

                // Unset the digging flag
                digThisFrame = false;
            }

            // Both flags are cleared every frame, so a special action or dig must be requested
            // again on each frame it is wanted.
            FlagCleanUp();
        }

        private void FlagCleanUp()
        {
            digThisFrame = false;
            specialActionTriggered = false;
        }

        /// <summary>
        /// Make the refugee do something based on its type
        /// </summary>
        private void PerformSpecialAction()
        {
            switch ( type )
            {
                case Enums.RefugeeType.Digger:
                    Dig();
                    break;
                case Enums.RefugeeType.Snipper:
                    Snip();
                    break;
                case Enums.RefugeeType.MineSweeper:
                    MineSweep();
                    break;
            }
        }

        /// <summary>
        /// Sweep a mine
        /// </summary>
        private void MineSweep()
        {
            if (StaticGlobals.SoundSettings.fxOn)
            {
                music.Play( "mine_sweep" );
            }
            personState = Enums.State.Defusing;
            // The defusing state and the sound are set even when the target square holds no mine;
            // only the map change depends on the mine.
            if ( world.GetObjectMapSquare( TargetGridSquare ) == ( int ) Enums.Items.LAND_MINE )
            {
                world.SetObjectMapSquare( TargetGridSquare , Enums.Items.NONE );
                // The collision map is cleared along with the object map so the square becomes
                // walkable for pathfinding as well as for display.
                world.SetCollisionMapSquare( TargetGridSquare , Enums.Items.NONE );
            }
        }

        /// <summary>
        /// Snip a fence
        /// </summary>
        private void Snip()
        {
            personState = Enums.State.Snipping;
            if (StaticGlobals.SoundSettings.fxOn)
            {
                music.Play( "chainsaw" );
            }
            // Both fence kinds are cut; any other object on the target square is left in place.
            if ( world.GetObjectMapSquare( TargetGridSquare ) == ( int ) Enums.Items.FENCE || world.GetObjectMapSquare( TargetGridSquare ) == ( int ) Enums.Items.BARBWIRE )
            {
                world.SetObjectMapSquare( TargetGridSquare , Enums.Items.NONE );
                world.SetCollisionMapSquare( TargetGridSquare , Enums.Items.NONE );
            }
        }

        /// <summary>
        /// Dig a tunnel
        /// </summary>
        private void Dig()
        {
            if ( underground )
            {
                if ( MoveIsLegal( GridSquare , false ) )
                {
                    // Any value other than 1 is charged here, while Update charges only for 0; a
                    // square whose tunnel value is above 1 is paid for again when an entrance is
                    // added.
                    if ( world.GetTunnelMapSquare( GridSquare ) != ( int ) Enums.TunnelParts.ENTRANCE )
                    {
                        headsUpDisplay.Score.number -= TUNNELING_COST;
                    }

                    world.AddTunnelEntrance( GridSquare );
                    // The entrance square becomes the move target: up from below ground, down from
                    // above ground.
                    SetNextMove( Enums.Direction.UP );
                }
            }
            else
            {
                // The second argument of MoveIsLegal differs between the two branches, true here
                // above ground and false below.
                if ( MoveIsLegal( GridSquare , true ) )
                {
                    if ( world.GetTunnelMapSquare( GridSquare ) != ( int ) Enums.TunnelParts.ENTRANCE )
                    {
                        headsUpDisplay.Score.number -= TUNNELING_COST;
                    }

                    world.AddTunnelEntrance( GridSquare );
                    SetNextMove( Enums.Direction.DOWN );
                }
            }
        }

        /// <summary>
        /// Draw the refugee
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="myBatch"></param>
        public override void Draw( GameTime gameTime, SpriteBatch myBatch )
        {
            // The batch is opened here rather than by the caller, so base.Draw runs inside this
            // Begin/End pair and must not open its own.
            myBatch.Begin( SpriteSortMode.Deferred, BlendState.NonPremultiplied );

            if ( path != null )
            {
                SetImageInfo();
                image.Draw( gameTime, myBatch );
            }

            base.Draw( gameTime, myBatch );

            if ( Selected )
            {
                // The halo comes from the same person texture, at a source offset of (1, 125) and
                // the person's own width and height, drawn over the body after base.Draw.
                myBatch.Draw( personTexture , DestinationRectangle , new Rectangle( ( int ) haloPosition.X , ( int ) haloPosition.Y , Width , Height ) , Color.White ); 
            }

            myBatch.End();
        }

        /// <summary>
        /// Set up the Icon image
        /// </summary>
        private void SetImageInfo()
        {
            // The icon is moved every frame so it follows the refugee as the viewport scrolls.
            image.position = logic.ConvertWorldToViewport( Position );
        }
    }
}
