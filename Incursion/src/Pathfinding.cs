using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Linq;

namespace Incursion
{
    public struct Point3D
    {
        public int X;
        public int Y;
        public int Z;

        public Point3D( int x , int y , int z )
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Equals and GetHashCode are not overridden, so Point3D used as a dictionary key or with
        /// Contains uses the default struct comparison, not this operator.
        /// </summary>
        public static bool operator ==( Point3D lhs , Point3D rhs )
        {
            return ( ( lhs.X == rhs.X ) && ( lhs.Y == rhs.Y ) && ( lhs.Z == rhs.Z ) );
        }

        public static bool operator !=( Point3D lhs , Point3D rhs )
        {
            return ( ( lhs.X != rhs.X ) || ( lhs.Y != rhs.Y ) || ( lhs.Z != rhs.Z ) );
        }
    }

    /// <summary>
    /// 1- For AI units, this will be the location of the best direction as determined by
    /// their pathfinding.  For other AI, units like guards, will be the location immediately
    /// following their current position.
    /// 2- Pathfinding algorithm for AI units
    /// </summary>
    public class Square
    {
        public int x;
        public int y;
        public int z;
        public Square parent;
        public int Gcost;               //The cost to travel to that spot from nearest walkable spot to target
        public int Hcost;               //Cost to travel to target from current spot
        public int value;               //Heuristic value equal to the Hcost plus the Gcost
        public int key;                 //The temporary value used to track whether H, Hcost has been altered.
        public bool passed;

        private IWorld world;

        private enum WalkDirection
        {
            HORIZONTAL_ABOVE_GROUND ,
            HORIZONTAL_BELOW_GROUND ,
            UP ,
            DOWN
        }

        public Enums.Tag ID
        {
            get { return id; }
            set { id = value; }
        }

        public int H
        { 
            get {return Hcost; } 
            set { Hcost = value; }
        }

        /// <summary>
        /// This constructor leaves world null, so FindNeighbors throws on a square built this way.
        /// </summary>
        public Square()
        {
            this.x = 0;
            this.y = 0;
            this.z = 0;
        }

        /// <summary>
        /// Constructor for Square
        /// </summary>
        /// <param name="xValue">X value of cell</param>
        /// <param name="yValue">Y value of cell</param>
        /// <param name="zValue">Z Value of Cell</param>
        public Square( int xValue , int yValue , int zValue , IWorld myWorld )
        {
            this.x = xValue;
            this.y = yValue;
            this.z = zValue;  
            this.world = myWorld;
        }

        public Enums.Tag id;

        /// <summary>
        /// Resets all values of the node square
        /// </summary>
        public void Reset()
        {
            this.parent = null;
            this.Gcost = 0;
            this.Hcost = 0;
            this.value = 0; ;
            this.key = 0;
            this.passed = false;
            id = Enums.Tag.NEW;
        }

        /// <summary>
        /// Keeps key at the lowest H this square has been given while on the open list, and H at
        /// the newest; a NEW square starts with key equal to nextH.
        /// </summary>
        public void Update( int nextH )
        {
            if ( id == ( Enums.Tag.NEW ) )
            {
                key = nextH;
            }

            else if ( id == Enums.Tag.OPEN )
            {
                if ( key > nextH )
                {
                    key = nextH;
                }
            }
            else
            {
                //In case it is closed, it hasn't been traversed yet so lets treat it the
                //the same way as the above
                if ( H > nextH )
                {
                    key = nextH;
                }
                else
                {
                    key = H;
                }
            }
            // Any update puts the square back on the open list, even one that was closed.
            id = Enums.Tag.OPEN;
            H = nextH;
        }

        /// <summary>
        /// Searches for eligible valid neighbors
        /// </summary>
        /// <returns></returns>
        public List<Point3D> FindNeighbors()
        {
            List<Point3D> neighbors = new List<Point3D>();

            // Left neighbor
            if ( this.x > 0 )
            {
                if ( IsSqaureWalkable( this.x - 1 , this.y , this.z ) )
                {
                    neighbors.Add( new Point3D( this.x - 1 , this.y , this.z ) );
                }
            }

            // Right neighbor
            if ( this.x < world.MapWidth - 1 )
            {
                if ( IsSqaureWalkable( this.x + 1 , this.y , this.z ) )
                {
                    neighbors.Add( new Point3D( this.x + 1 , this.y , this.z ) );
                }
            }

            // Up neighbor
            if ( this.y > 0 )
            {
                if ( IsSqaureWalkable( this.x , this.y - 1 , this.z ) )
                {
                    neighbors.Add( new Point3D( this.x , this.y - 1 , this.z ) );
                }
            }

            // Down neighbor
            if ( this.y < world.MapHeight - 1 )
            {
                if ( IsSqaureWalkable( this.x , this.y + 1 , this.z ) )
                {
                    neighbors.Add( new Point3D( this.x , this.y + 1 , this.z ) );
                }
            }

            // Ground Point
            if ( this.z == 1 )
            {
                if ( IsSqaureWalkable( this.x , this.y , 0 ) )
                {
                    neighbors.Add( new Point3D( this.x , this.y , 0 ) );
                }
            }

            // Under Ground Point
            if ( this.z == 0 )
            {
                if ( IsSqaureWalkable( this.x , this.y , 1 ) )
                {
                    neighbors.Add( new Point3D( this.x , this.y , 1 ) );
                }
            }

            return neighbors;
        }

        private bool IsSqaureWalkable( int targetX , int targetY , int targetZ )
        {
            bool walkable = true;
            WalkDirection walkDirection = WalkDirection.HORIZONTAL_ABOVE_GROUND;

            if ( targetZ == 0 )
            {
                walkDirection = ( ( this.z == 0 ) ? WalkDirection.HORIZONTAL_BELOW_GROUND : WalkDirection.DOWN );
            }
            else
            {
                walkDirection = ( ( this.z == 0 ) ? WalkDirection.UP : WalkDirection.HORIZONTAL_ABOVE_GROUND );
            }

            switch ( walkDirection )
            {
                case WalkDirection.HORIZONTAL_ABOVE_GROUND:
                    // Collision values above 6 block above-ground movement; 6 and below are
                    // walkable.
                    if ( world.GetCollisionMapSquare( targetX , targetY ) > 6 )
                    {
                        walkable = false;
                    }
                    break;

                case WalkDirection.HORIZONTAL_BELOW_GROUND:  // try to move left or right underground
                    // Underground, any square with a nonzero tunnel value can be walked.
                    if ( world.GetTunnelMapSquare( targetX , targetY ) == ( int ) Enums.TunnelParts.NONE )
                    {
                        walkable = false;
                    }
                    break;

                case WalkDirection.UP:  // try to venture from underground to above ground
                    // Coming up needs a tunnel value of exactly 1 and a free surface square, so a
                    // tunnel that is not an entrance cannot be left there.
                    if ( (world.GetCollisionMapSquare( targetX, targetY ) > 6) ||
                        world.GetTunnelMapSquare( targetX , targetY ) != ( int ) Enums.TunnelParts.ENTRANCE ) 
                    {
                        walkable = false;
                    }
                    break;

                case WalkDirection.DOWN: // try to venture from above ground to underground
                    // Going down needs only a tunnel value of exactly 1; the surface collision is
                    // not checked.
                    if ( world.GetTunnelMapSquare( targetX , targetY ) != ( int ) Enums.TunnelParts.ENTRANCE )
                    {
                        walkable = false;
                    }
                    break;
            }

            return walkable;

        }

        /// <summary>
        /// For use with the BinaryHeap
        /// </summary>
        /// <param name="leftHand"></param>
        /// <param name="rightHand"></param>
        /// <returns></returns>
        public static bool operator <( Square leftHand , Square rightHand )
        {
            // Heap order uses key, not value, so the open square with the lowest key comes out
            // first.
            return leftHand.key < rightHand.key;
        }

        /// <summary>
        /// For use with BinaryHeap
        /// </summary>
        /// <param name="leftHand"></param>
        /// <param name="rightHand"></param>
        /// <returns></returns>
        public static bool operator >( Square leftHand , Square rightHand )
        {
            return leftHand.key > rightHand.key;
        }
    }
}
