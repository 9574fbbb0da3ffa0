using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Incursion
{
    /// <summary>
    /// Patrolling guard that cycles through four grid waypoints, chases sighted crossers, captures
    /// adjacent ones and restores damaged map squares.
    /// </summary>
    public class Guard : Person
    {
        private const int WAYPOINT_COUNT = 4;

        //in grid squares
        private const int WAYPOINT_RANGE_MIN_X = 1;
        /// <summary>
        /// Random.Next excludes its upper bound, so random waypoints fall in columns 1..28 and rows
        /// 1..13.
        /// </summary>
        private const int WAYPOINT_RANGE_MAX_X = 29;
        private const int WAYPOINT_RANGE_MIN_Y = 1;
        private const int WAYPOINT_RANGE_MAX_Y = 14;

        /// <summary>
        /// Lifetimes are added to SightingMap at a waypoint, so a larger value makes that square
        /// look more interesting to guards.
        /// </summary>
        public const int STANDARD_WAYPOINT_LIFETIME = 60;
        public const int SIGHTING_WAYPOINT_LIFETIME = 150;

        /// <summary>
        /// Square window: a crosser within 3 squares on both axes and on the same level counts as
        /// seen.
        /// </summary>
        private const int SIGHTING_RANGE = 3;

        //in grid squares
        private const int CAPTURE_RANGE = 1;

        /// <summary>
        /// A new waypoint is rejected if it is within 2 squares on both axes of any current
        /// waypoint, including the one it replaces.
        /// </summary>
        private const int MINIMUM_WAYPOINT_DISTANCE = 2;

        private IGuardManager guardMan;
        private IRefugeeManager refugeeMan;
        private IHUD hud;

        private List<Point3D> wayPoints;
        private List<Point3D> pointsOfInterest;
        private Random rand;

        /// <summary>
        /// Snapshots taken at construction; repairs restore squares to these values, so they must
        /// be taken before any damage happens.
        /// </summary>
        private int[,] originalCollision;
        private int[,] originalMap;
        private int[,] originalObjectMap;

        private int currentWaypointIndex;

        //accessors  
        public List<Point3D> PointsOfInterest
        {
            get { return pointsOfInterest; }
        }

        public int CurrentWaypointIndex
        {
            get { return currentWaypointIndex; }
        }

        //constructor
        public Guard(Vector2 initialPosition)
            : base(initialPosition)
        {
            guardMan = (IGuardManager)Game1.game.Services.GetService(typeof(IGuardManager));
            refugeeMan = (IRefugeeManager)Game1.game.Services.GetService(typeof(IRefugeeManager));
            hud = (IHUD)Game1.game.Services.GetService(typeof(IHUD));

            wayPoints = new List<Point3D>();
            pointsOfInterest = new List<Point3D>();

            currentWaypointIndex = 0;
            movementMade = false;

            rand = new Random();

            //populate waypoints with random new ones
            PopulateWayPointsRandomly();

            originalMap = guardMan.Map;
            originalCollision = guardMan.CollisionMap;
            originalObjectMap = guardMan.ObjectMap;
            
            this.texturePositionY = guardMan.GuardTextureY;
        }

        //update function
        public override void Update(GameTime gameTime)
        {
            //if the guard isn't in transition, or in action (moving),
            //then search for the current goal
            if (!transitioning && !movementMade)
            {
                //check to see if any waypoints are near better waypoints
                CheckForBetterWaypoints();

                //check for capture - stop all movement because they got them!
                CheckForCapture();

                //check for sightings - stop all movement because they saw them!
                CheckForSighting();

                //check for repairs - if done, they can't be sighted again.
                CheckForRepairs();

                //if they haven't done anything yet, it's because they can't do
                //anything else right now. Move to the next waypoint.
                if (!inDStar)
                {
                    // Only reached when no path search is running, so a chase started by a
                    // sighting is not overwritten.
                    MoveToNextWaypoint();
                }
            }

            //call parent version of update
            base.Update(gameTime);
        }

        /// <summary>
        /// Checks the four orthogonal neighbours only; diagonal damage is not repaired from this
        /// square.
        /// </summary>
        public void CheckForRepairs()
        {           
            CheckSquareForRepairs(currentGridX, currentGridY+1);
            CheckSquareForRepairs(currentGridX, currentGridY-1);
            CheckSquareForRepairs(currentGridX+1, currentGridY);
            CheckSquareForRepairs(currentGridX-1, currentGridY);
        }

        public void CheckForCapture()
        {
            if (refugeeMan.ActiveRefugees.Count > 0)
            {
                // A capture only flags the crosser for removal, so the list is not changed during
                // this foreach.
                foreach (Refugee refugee in refugeeMan.ActiveRefugees)
                {
                    if (IsRefuggeCapturable(refugee))
                    {
                        CaptureRefugee(refugee);
                    }
                }
            }
        }

        public void CheckForSighting()
        {
            if (refugeeMan.ActiveRefugees.Count > 0)
            {
                foreach (Refugee refugee in refugeeMan.ActiveRefugees)
                {
                    if (RefugeeWasSighted(refugee))
                    {
                        MoveTowardRefugee(refugee);
                    }
                }
            }
        }

        public void CheckForBetterWaypoints()
        {
            //try to find a spot visible to this guard of a rectangular radius of SIGHTING_RANGE
            //to find a more interesting waypoint.
            Point3D? newWaypointLocation = GetHighestNearbyWaypoint();

            //if it goes through properly, then find a waypoint to replace.
            if (newWaypointLocation != null)
            {
                // Only a candidate whose value exceeds STANDARD_WAYPOINT_LIFETIME (60) displaces a
                // weaker waypoint; e.g. a value of 60 never does.
                int highestSightingValue = world.SightingMap[newWaypointLocation.Value.X, newWaypointLocation.Value.Y];
                Point3D waypointToReplace = (Point3D)newWaypointLocation;

                //find a lower quality waypoint to replace - cycle through.
                for (int i = 0; i < wayPoints.Count; i++)
                {
                    int nextSightingValue = world.SightingMap[wayPoints[i].X, wayPoints[i].Y];
                    // Replaces the first lower-valued waypoint found, not the lowest;
                    // ReplaceWaypoint can still refuse if the square is too close or taken.
                    if (nextSightingValue < highestSightingValue && highestSightingValue > STANDARD_WAYPOINT_LIFETIME)
                    {
                        ReplaceWaypoint(waypointToReplace, highestSightingValue, i);
                        break;
                    }
                }
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch myBatch)
        {
            // Each guard opens and closes its own batch, so the caller must not already be inside
            // Begin/End.
            myBatch.Begin();

            base.Draw(gameTime, myBatch);

            if (world.Debug)
            {
                DrawDebugInfo(myBatch);
            }

            myBatch.End();
        }

        private void DrawDebugInfo(SpriteBatch myBatch)
        {
            //draw waypoints
            Vector2 upperLeftCorner = new Vector2(position.X + 35 - world.DrawPosition.X, position.Y - world.DrawPosition.Y);
            if (search.endNode != null)
            {
                Vector2 endLoc = logic.ConvertGridToViewport(search.endNode.x, search.endNode.y);
                myBatch.DrawString(guardMan.DebugFont, "DES", new Vector2(endLoc.X + 12, endLoc.Y + 10), Color.Blue);
            }

            for (int i = 0; i < wayPoints.Count; i++)
            {
                Color myColor = Color.White;
                if (i == currentWaypointIndex)
                {
                    myColor = Color.Red;
                }

                myBatch.DrawString(guardMan.DebugFont, "(" + wayPoints[i].X + "," +
                                    wayPoints[i].Y + "," + wayPoints[i].Z + ")", 
                                    new Vector2(upperLeftCorner.X, upperLeftCorner.Y + (i + 2) * 10), myColor);

                Vector2 waypointLoc = logic.ConvertGridToViewport(wayPoints[i].X, wayPoints[i].Y);
                myBatch.DrawString(guardMan.DebugFont, "WAY", new Vector2(waypointLoc.X + 12, waypointLoc.Y + 10), Color.Red);
            }
        }
        
        /// <summary>
        /// Scans a 7x7 window around the guard; strict greater-than keeps the first square found
        /// among equal values.
        /// </summary>
        private Point3D? GetHighestNearbyWaypoint()
        {
            //assume the worst
            Point3D? retVal = null;
            int highestSightingValue = 0;
            
            for (int i = currentGridX - SIGHTING_RANGE; i < currentGridX + SIGHTING_RANGE+1; i++)
            {
                for (int j = currentGridY - SIGHTING_RANGE; j < currentGridY + SIGHTING_RANGE+1; j++)
                {
                    //look for the highest sighting value (differing from corners with equal values) that isn't
                    //an already established waypoint
                    if (world.SquareIsLegal(new Point(i, j)) &&
                        world.SightingMap[i, j] > highestSightingValue &&
                        !ExistingWaypoint(i, j, 1))
                    {
                        highestSightingValue = world.SightingMap[i, j];
                        retVal = new Point3D(i, j, 1);
                    }
                }
            }

            return retVal;
        }

        private void PopulateWayPointsRandomly()
        {
            for (int i = 0; i < WAYPOINT_COUNT; i++)
            {
                wayPoints.Add(new Point3D());

                // Spins until a random square passes spacing and pick-up checks; with four
                // waypoints on a 28x13 area this normally succeeds quickly.
                while (!ReplaceWaypoint(GetNewRandomWaypoint(), Guard.STANDARD_WAYPOINT_LIFETIME, i))
                {
                    //do nothing
                }
            }
        }

        private Point3D GetNewRandomWaypoint()
        {
            int x = rand.Next(WAYPOINT_RANGE_MIN_X, WAYPOINT_RANGE_MAX_X);
            int y = rand.Next(WAYPOINT_RANGE_MIN_Y, WAYPOINT_RANGE_MAX_Y);

            return new Point3D(x, y, 1);
        }

        /// <summary>
        /// Frees the old square in PickUpMap only when the new one is taken, so a false return
        /// leaves the old waypoint in the list and still claimed.
        /// </summary>
        public bool ReplaceWaypoint(Point3D newWaypoint, int lifetime, int locationInList)
        {
            if (wayPoints.Count == 0 ||
                locationInList < 0 ||
                locationInList > (wayPoints.Count - 1))
            {
                return false;
            }

            Point3D oldWaypoint = wayPoints[locationInList];

            if (WayPointIsFarEnoughAway(newWaypoint) && 
                world.PickUpMap[newWaypoint.X, newWaypoint.Y] == 0)
            {
                // PickUpMap marks squares already claimed as waypoints, keeping guards from sharing
                // one.
                world.PickUpMap[oldWaypoint.X, oldWaypoint.Y] = 0;
                wayPoints[locationInList] = newWaypoint;
                world.PickUpMap[newWaypoint.X, newWaypoint.Y] = 1;

                // Adds to, rather than sets, the sighting value, so repeated waypoints on one
                // square accumulate interest.
                world.SightingMap[newWaypoint.X, newWaypoint.Y] += lifetime;

                return true;
            }

            return false;
        }

        private bool WayPointIsFarEnoughAway(Point3D newWaypoint)
        {
            if (wayPoints.Count > 0)
            {
                foreach (Point3D oldWaypoint in wayPoints)
                {
                    // Compares against every waypoint in the list, including the slot being
                    // replaced, so a new point can never sit near the one it overwrites.
                    if (Math.Abs(newWaypoint.X - oldWaypoint.X) <= MINIMUM_WAYPOINT_DISTANCE &&
                        Math.Abs(newWaypoint.Y - oldWaypoint.Y) <= MINIMUM_WAYPOINT_DISTANCE)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public void RemoveWaypoint(Point3D waypointToRemove)
        {
            wayPoints.Remove(waypointToRemove);
            world.PickUpMap[waypointToRemove.X, waypointToRemove.Y] = 0;
            world.SightingMap[waypointToRemove.X, waypointToRemove.Y] = 0;

            // Keeps the index in range after removal; if the list becomes empty the index is 0 but
            // wayPoints[0] would then fail.
            if (currentWaypointIndex >= wayPoints.Count)
            {
                currentWaypointIndex = 0;
            }
        }

        private void CheckSquareForRepairs(int x, int y)
        {
            if (world.SquareIsLegal(new Point(x, y)) &&
                originalObjectMap[x, y] != world.MapObjects[x, y])
            {
                world.CollisionMap[x, y] = originalCollision[x, y];
                world.MapObjects[x, y] = originalObjectMap[x, y];
                // A repaired square becomes a hotspot so guards return to where the fence was
                // broken.
                world.SightingMap[x, y] = Guard.SIGHTING_WAYPOINT_LIFETIME;

                // Also raises the square above the repaired one, bounds-checked only in Y.
                IncrementSightingValueForFence(x, y - 1);
            }
        }

        private void IncrementSightingValueForFence(int x, int y)
        {
            if (y > -1 && y < world.MapHeight)
            {
                world.SightingMap[x, y] += Guard.SIGHTING_WAYPOINT_LIFETIME;
            }
        }

        public void MoveToNextWaypoint()
        {
            // Set before any early exit so Update does not start another move this frame.
            movementMade = true;

            //if the guard is already standing on the current waypoint, move to next one.
            if (ImStandingOnCurentWaypoint()) 
            {
                IncrementCurrentWaypoint();
            }

            Point3D nextWaypoint = wayPoints[currentWaypointIndex];

            //if the waypoint's sitting on a ground that has little sighting, replace it immediately
            while (world.SightingMap[nextWaypoint.X, nextWaypoint.Y] == 0)
            {
                while (!ReplaceWaypoint(GetNewRandomWaypoint(), Guard.STANDARD_WAYPOINT_LIFETIME, currentWaypointIndex))
                {
                    //do nothing
                }

                IncrementCurrentWaypoint();
                nextWaypoint = wayPoints[currentWaypointIndex];
            }

            //Move to next Waypoint using the search library.
            //IF the guard is considered stuck (i.e. move to next waypoint fails)
            if (!MoveTo(new Point(nextWaypoint.X, nextWaypoint.Y), false))
            {
                //get a new waypoint and replace the old one whileever one is unavilable.
                do
                {
                    //do nothing
                } while (!ReplaceWaypoint(GetNewRandomWaypoint(), Guard.STANDARD_WAYPOINT_LIFETIME, CurrentWaypointIndex));

                IncrementCurrentWaypoint();
                nextWaypoint = wayPoints[currentWaypointIndex];
                movementMade = false;
            }
        }

        private bool ImStandingOnCurentWaypoint()
        {
            //if my non-viewport position is the same as the next waypoint's.
            return (wayPoints[currentWaypointIndex].X == this.currentGridX &&
                        wayPoints[currentWaypointIndex].Y == this.currentGridY &&
                        this.currentGridZ == 1);
        }

        private void IncrementCurrentWaypoint()
        {
            currentWaypointIndex++;
            if (currentWaypointIndex >= wayPoints.Count)
            {
                currentWaypointIndex = 0;
            }
        }

        private void MoveTowardRefugee(Refugee refugee)
        {
            // Drops the current path so the chase toward the crosser starts from the next Update.
            TerminateSearch();
            Point3D refuggeWaypoint = new Point3D(refugee.CurrentGridX, refugee.CurrentGridY, refugee.CurrentGridZ);
            // Result ignored: if the crosser's square is too near another waypoint or already
            // claimed, the guard keeps its old waypoint.
            ReplaceWaypoint(refuggeWaypoint, Guard.SIGHTING_WAYPOINT_LIFETIME, CurrentWaypointIndex);
        }

        private void CaptureRefugee(Refugee refugee)
        {
            //play sound effect for the capture
            if (StaticGlobals.SoundSettings.fxOn)
            {
                music.Play("capture1");
            }

            refugeeMan.FlagRefugeeForRemoval(refugee);
            // Counts toward the loss side of the win meter.
            hud.Captured.number++;
        }

        //check for nearby refugees - alert if they are nearby.
        private bool RefugeeWasSighted(Refugee refugee)
        {
            // A crosser already targeted by a waypoint is not re-sighted, preventing repeated
            // replacements for the same crosser.
            return (!ExistingWaypoint(refugee.CurrentGridX, refugee.CurrentGridY, refugee.CurrentGridZ) &&
                        (Math.Abs(refugee.CurrentGridX - this.CurrentGridX) <= SIGHTING_RANGE &&
                        Math.Abs(refugee.CurrentGridY - this.CurrentGridY) <= SIGHTING_RANGE) &&
                        refugee.CurrentGridZ == this.CurrentGridZ);
        }

        private bool ExistingWaypoint(int x, int y, int z)
        {
            for (int i = 0; i < wayPoints.Count; i++)
            {
                if (wayPoints[i].X == x && wayPoints[i].Y == y && wayPoints[i].Z == z)
                {
                    return true;
                }
            }

            return false;
        }

        //really check - compare the refugee's agentmap status to the guard's.
        private bool IsRefugeeCaptured(Refugee refugee)
        {
            // Starts as captured; only an agent-map value of 1 under the crosser marks them as not
            // yet captured.
            bool retVal = true; //capture until proven innocent

            //check the body squares of the person. (check underground or above ground)
            if (refugee.Underground)
            {
                if (world.GetUndergroundAgentMapSquare(refugee.GridSquare) == 1)//guard
                    retVal = false;
            }
            else
            {
                if (world.GetAgentMapSquare(refugee.GridSquare) == 1)//guard
                    retVal = false;
            }

            return retVal;
        }

        //whether the guard can see the future captured refugee.
        private bool IsRefuggeCapturable(Refugee refugee)
        {
            // Capture needs adjacency within one square on both axes, diagonals included, and the
            // same level.
            return (!IsRefugeeCaptured(refugee) &&
                        Math.Abs(refugee.CurrentGridX - this.CurrentGridX) <= CAPTURE_RANGE &&
                        Math.Abs(refugee.CurrentGridY - this.CurrentGridY) <= CAPTURE_RANGE &&
                        this.CurrentGridZ == refugee.CurrentGridZ);
        }
    }
}
