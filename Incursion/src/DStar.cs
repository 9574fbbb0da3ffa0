namespace Incursion
{
   using System;
   using System.Collections.Generic;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   using Microsoft.Xna.Framework.Audio;
   using Microsoft.Xna.Framework.Content;
   using Microsoft.Xna.Framework.GamerServices;
   using Microsoft.Xna.Framework.Input;
   using Microsoft.Xna.Framework.Media;

   /// <summary>
   /// This the A* Path finding algorithm that is used to find the paths for the Refugees to work their
   /// way around the arena. 
   /// </summary>
   public class DStar
   {
      #region Data
      /// <summary>
      /// The third index is the level: 0 is the tunnel layer and 1 is the surface, so the array
      /// holds two squares per map cell.
      /// </summary>
      public Square[,, ] grid; // Map of squares on the world map
      public List<Square> openList; // A list of the squares that are still needing to be checked
      /// <summary>
      /// Holds the smallest open key seen at the start of the current ProcessState call, so the
      /// raise and lower branches compare against the same value.
      /// </summary>
      private int oldKey; // stores the last recorded value
      private IWorld world; // Refrence to the world
      private Person person; // Person using this instance of the DStar pathfinding
      public Square location; // Current loaction on the grid for determining utilized cost and distance funcitons
      public Square endNode; // The end of the path that must be calculated from the location node
      public bool goalReached = true; // Updated once the destination is found
      #endregion    
      #region Initialization
      /// <summary>
      /// The Constructor for the DStar class.
      /// </summary>
      /// <param name="person">The person that owns this instance of DStar</param>
      public DStar(Person person)
      {
         // The grid is sized from the world at construction, so a map of a different size needs a
         // new DStar instead of a ResetDStar call.
         openList = new List<Square>();
         world = (IWorld)Game1.game.Services.GetService(typeof(IWorld));
         grid = new Square[world.MapWidth, world.MapHeight, 2];
         this.person = person;
         endNode = null;
         PopulateDStarArray();
      }

      #endregion
      #region A Star Implementation
      /// <summary>
      /// This function is necessary to set up the initial DStar object with the correct end node and 
      /// start locations.
      /// </summary>
      /// <param name="targetGridSquare">The x,y grid coordiate of the destination</param>
      /// <param name="undergroundTargetLocation">The z coordinate of the destination</param>
      /// <returns>True if the path was able to be constructed within 30000 steps through the algorithm.
      /// If the goal cannot be reached then the function will return false</returns>
      public bool InitializeDStar(Point targetGridSquare, bool undergroundTargetLocation)
      {
         // While a person is moving between squares, CurrentGrid may not match the square it
         // occupies, so no search starts then.
         if (person.Transitioning)
            return false;

         person.InDStar = true;
         // reset the backpointers and open list for all nodes.
         ResetDStar();
         // The search runs backward from the goal. The end node is the only seed, and every square
         // gets its Hcost as the distance to the goal.
         openList.Clear();
         int returnValue = 0;
         goalReached = false;

         // Set the ending location of the person
         int zPosition = 1;

         // The flag selects the layer: true gives z = 0 (tunnels) and false gives z = 1 (surface).
         if (undergroundTargetLocation == true)
            zPosition = 0;

         endNode = grid[targetGridSquare.X, targetGridSquare.Y, zPosition];
         endNode.Update(0);
         openList.Add(endNode);
         location = grid[person.CurrentGridX, person.CurrentGridY, person.CurrentGridZ];

         // Process through the states until there are no open squares or the current
         // location is closed. This indicates the Hcost of the location is set and the path
         // can now be traced by the parent pointer.
         while (returnValue != -1 && location.ID != Enums.Tag.CLOSED)
         {
            // The loop stops once the person's own square is closed or the open list runs dry.
            // When it stops, the parent pointers from that square lead to the goal.
            returnValue = this.ProcessState();
         }

         // A start square that never closed has no route. A cost of 30000 or more means the
         // cheapest route crosses a blocked square, because Cost gives 30000 for each one. Such a
         // route counts as no path.
         if (location.ID != Enums.Tag.CLOSED || location.Hcost >= 30000)
            return false;

         return true;
      }

      /// <summary>
      ///  This is called when an edge cost is changed between x and y. x and y must be 2 connecting 
      ///  squares for this to have an effect. The open square will be noted. This should also call when 
      ///  a new square is created.
      /// </summary>
      /// <param name="x">P1</param>
      /// <param name="y">P2</param>
      /// <param name="cval">C-Val is the new cost between P1 and P2</param>
      /// <returns>Returns the minimum key in the open list</returns>
      public int ModifyCost(Square x, Square y, int cval)
      {
         // If x is marked as closed, then update it, no parents are being changed though
         // we want to call the square because the distance betweern x and y is being changed
         if (x.ID == Enums.Tag.CLOSED)
         {
            // Putting a closed square back on the open list at its current Hcost lets ProcessState
            // spread the new edge cost to the squares that depend on it.
            x.Update(x.Hcost);
            Insert(x);
         }

         // Return the minimum key of the open list
         return GetMinKey();
      }

      /// <summary>
      /// This can be used to manually set the end node of the A Star search. It will change the 
      /// location of the destination.
      /// </summary>
      /// <param name="xPosition">The x coordinate between 0 and N-1 where N is the columns</param>
      /// <param name="yPosition">The y coordinate between 0 and M-1 where M is the rows</param>
      /// <param name="zPosition">The z coordinate is normally 0 unless its a special end sqaure like a 
      /// bridge.</param>
      public void SetEndNode(int xPosition, int yPosition, int zPosition)
      {
         // The new square is not part of grid, so comparing it by reference against grid squares
         // in Move never matches.
         endNode = new Square(xPosition, yPosition, zPosition, world);
      }

      /// <summary>
      /// This is the top function that needs to be called to determine the next step for the person that 
      /// is moving along the search. Upon checking, if the cost of moving to a next node has changed 
      /// this will recalculate the path to the end goal.
      /// </summary>
      /// <returns>Returns the direction from this square to the next. The DStar must be constructed
      /// with the destination of the person calling before this method can successfully be called.</returns>
      public Enums.Direction Move()
      {
         Square currentLocation = grid[person.CurrentGridX, person.CurrentGridY, person.CurrentGridZ];
         Square nextLocation = currentLocation.parent;

         // A null parent means the search never linked this square toward the goal, so the person
         // stops where it stands and that square becomes the goal.
         if (currentLocation == endNode || nextLocation == null)
         {
            endNode = currentLocation;
            goalReached = true;
            return Enums.Direction.NONE;
         }

         // Along a valid path each step lowers Hcost by exactly the edge cost. For example, Hcost
         // 5 to 4 with cost 1 matches, but if a blocked square now costs 30000 the difference no
         // longer matches, so the path is repaired.
         if (nextLocation != null && Cost(nextLocation, currentLocation) != (currentLocation.Hcost - nextLocation.Hcost))
         {
            if (world.Debug)
               Console.WriteLine("Cost changed");

            ModifyCost(nextLocation, currentLocation, Cost(nextLocation, currentLocation));
            int returnValue = -2;
            int loopCount = 0;
            // The repair keeps processing until the smallest open key reaches this square's Hcost.
            // The 1000-step cap stops a search that will not settle from holding up a frame.
            while (returnValue < currentLocation.Hcost && returnValue != -1)
            {
               returnValue = this.ProcessState();
               loopCount++;
               if (loopCount > 1000) // Something went wrong, no path exists
               {
                  returnValue = -1;
                  break;
               }
            }

            // No Path found so return its current direction back
            if (returnValue == -1)
            {
               // Leaving InDStar false tells the owner that the person has no route, and the
               // person keeps its old heading.
               person.InDStar = false;
               return person.Direction;
            }
         }
         // Make a move to one of the available units
         return StepForwardAlongPath();
      }

      /// <summary>
      /// Called if no cost has changed with the next step along the path. Will decrement the local location
      /// pointer to point to the next directions. This is the locally stored pointer that tracks the person
      /// along the path.
      /// </summary>
      /// <returns>Returns the corresponding direction enum. This should set the next direction in 
      /// the person</returns>
      public Enums.Direction StepForwardAlongPath()
      {
         if (world.Debug)
            Console.WriteLine("Current Location: (" + location.x + "," + location.y + "," + location.z + ")");

         Enums.Direction direction = Enums.Direction.NONE;

         if (person.Transitioning)
            return person.Direction;

         // This walks the separately kept `location` pointer, not the person's grid square. Both
         // must advance together, or the steps will drift from the person's real position.
         Square nextLocation = location.parent;

         if (world.Debug && nextLocation != null)
            Console.WriteLine("Destination Location: (" + nextLocation.x + "," + nextLocation.y + "," + nextLocation.z + ")");

         // The current has no parent
         if (nextLocation == null)
         {
            person.InDStar = false;
            // Final destination reached
            goalReached = true;
            return Enums.Direction.NONE;
         }

         // Only one axis changes per step. The order x, then y, then z decides which one wins when
         // a parent differs on more than one axis.
         if (nextLocation.x > location.x)
         {
            location = grid[location.x + 1, location.y, location.z];
            direction = Enums.Direction.EAST;
         }
         else if (nextLocation.x < location.x)
         {
            location = grid[location.x - 1, location.y, location.z];
            direction = Enums.Direction.WEST;
         }
         else if (nextLocation.y > location.y)
         {
            location = grid[location.x, location.y + 1, location.z];
            // Grid y increases downward, so a larger y is south.
            direction = Enums.Direction.SOUTH;
         }
         else if (nextLocation.y < location.y)
         {
            location = grid[location.x, location.y - 1, location.z];
            direction = Enums.Direction.NORTH;
         }
         else if (nextLocation.z > location.z)
         {
            location = grid[location.x, location.y, location.z + 1];
            direction = Enums.Direction.UP;
         }
         else if (nextLocation.z < location.z)
         {
            location = grid[location.x, location.y, location.z - 1];
            direction = Enums.Direction.DOWN;
         }

         return direction;
      }
      #endregion 
      #region Helper Methods
      /// <summary>
      /// This processes one state and returns the new key value for the minimum open 
      /// list square
      /// This is the main loop that continually runs to update the man until the goal is found
      /// </summary>
      /// <returns>The minimum value</returns>
      public int ProcessState()
      {
         // x is the open square with the lowest key
         Square x = this.GetMinState();

         // Outcome if there is no solution
         if (x == null)
         {
            // An empty open list means every reachable square is settled and no route exists.
            return -1;
         }

         // dummy variable to hold the current key in the open list
         oldKey = this.GetMinKey();

         // Remove outside of the Get Min state so it doesnt
         // effect the pointer when deleted inside of get min
         this.Delete(x);

         // The old key is the former lowest value, the cost is changing, the value is lowering
         if (oldKey < x.Hcost)
         {
            List<Point3D> neighbors = x.FindNeighbors();
            foreach (Point3D p in neighbors)
            {
               Square neighbor = grid[p.X, p.Y, p.Z];
               // The value of hte new square is good to extend from, the current square has a bad cost
               if (neighbor.Hcost <= oldKey && x.Hcost > neighbor.Hcost + Cost(neighbor, x))
               {
                  // assign the neighbor as the new parent with the corrected peramters
                  x.parent = neighbor;
                  x.Hcost = neighbor.Hcost + Cost(neighbor, x);
               }
            }
         }

         // The old key matches the current cost, lower the cost of the neighbors
         if (oldKey == x.Hcost)
         {
            List<Point3D> neighbors = x.FindNeighbors();
            foreach (Point3D p in neighbors)
            {
               // New square
               Square neighbor = grid[p.X, p.Y, p.Z];
               // Logic to change the cost of a square (Raise/Lower)
               if (neighbor.ID == Enums.Tag.NEW ||
                  // this is an obstacle since the cost has changed, update it
                  (neighbor.parent == x && neighbor.Hcost != (x.Hcost + Cost(x, neighbor))) ||
                  // this path is along another points parent
                  (neighbor.parent != x && neighbor.Hcost > x.Hcost + Cost(x, neighbor)))
               {
                  // update the parent and the cost of the new neighbor
                  // All squares connected to the current square automatically get backpointers
                  neighbor.parent = x;
                  neighbor.Update(x.Hcost + Cost(x, neighbor));
               // Insert  (linked to box that is being updated)
               this.Insert(neighbor);
               }
            }
         }
         else
         {
            // A square that is still raised passes its higher cost only to its own children. Other
            // squares either put this square back on the open list or go back on it themselves, so
            // the lower cost can spread later.
            List<Point3D> neighbors = x.FindNeighbors();
            foreach (Point3D p in neighbors)
            {
               Square neighbor = grid[p.X, p.Y, p.Z];
               if (neighbor.ID == Enums.Tag.NEW ||
                  neighbor.parent == x && neighbor.Hcost != x.Hcost + Cost(x, neighbor))
               {
                  neighbor.parent = x;
                  neighbor.Update(x.Hcost + Cost(x, neighbor));
                  // insert the neighbor with its corrected value and backpointer
                  this.Insert(neighbor);
               }
               else if (neighbor.parent != x && neighbor.Hcost > x.Hcost + Cost(x, neighbor))
               {
                  // if we can improve it, insert it back in self
                  x.Update(x.Hcost);
                  this.Insert(x);
               }
               else if (neighbor.parent != x && x.Hcost > neighbor.Hcost + Cost(neighbor, x)
                   && neighbor.ID == Enums.Tag.CLOSED && neighbor.Hcost > oldKey)
               {
                  // if the neighbor can be improved... insert, minimum cost to reach node so far
                  neighbor.Update(neighbor.Hcost);
                  Insert(neighbor);
               }
            }
         }

         return GetMinKey();
      }

      /// <summary>
      /// Determines how many steps it requires to move between a specific point
      /// This method will determine what tile is the moving to and then base the return value
      /// off of how difficult that move is to make
      /// </summary>
      /// <param name="movingTo">The point being moved to</param>
      /// <param name="movingFrom">The current square</param>
      /// <returns>Return 1 for 1 step, a move of 1, and 30000 being extremely large to
      /// indicated that it is impassable</returns>
      public int Cost(Square movingTo, Square movingFrom)
      {
         int cost = 0;

         // The cost depends only on the square being entered. movingFrom is not used.
         if (movingTo.z == 0)
            // Check the underground maps
            cost = world.GetUndergroundAgentMapSquare(movingTo.x, movingTo.y);
         else
            // Check the overground maps
            cost = world.GetAgentMapSquare(movingTo.x, movingTo.y);

         // Obstacle found or agent found
         if (movingTo.value < 0 || cost == 1)
            // block the pathway generation because this square cannot be passed
            return 30000;

         // Return the cost of one, it is a valid path
         return 1;
      }

      /// <summary>
      /// This loops through the open list returns the sqaure with the smallest index
      /// </summary>
      /// <returns>Returns a reference to the open square</returns>
      public Square GetMinState()
      {
         // Dummy case, returns null if no open nodes are found
         if (openList.Count == 0)
            return null;

         // The ordering comes from Square's own `<` operator, not from the key field. GetMinKey
         // scans key, so the two methods must agree.
         Square minSquare = openList[0];
        
         // Search through entire open list and get the lowest Index
         foreach (Square s in openList)
         {
            if (s < minSquare)
            {
               minSquare = s;
            }
         }

         return minSquare;
      }

      /// <summary>
      /// This loops through the open list and gets the minimum key value stored in the open list
      /// If no values are in the open list, the return value will be -1 to indicate no path
      /// could be seen.
      /// </summary>
      /// <returns>Returns Key value</returns>
      public int GetMinKey()
      {
         // Dummy case, returns -1, not found
         if (openList.Count == 0)
         {
            return -1;
         }
         int lowestKey = openList[0].key;

         // Search through entire open list 
         foreach (Square s in openList)
         {
            if (s.key < lowestKey)
            {
               lowestKey = s.key;
            }
         }

         return lowestKey;
      }

      /// <summary>
      /// This inserts a new square into the open list by adding it to the list
      /// </summary>
      /// <param name="toBeAdded">The new square that is being added</param>
      public void Insert(Square toBeAdded)
      {
         // Add does no check for duplicates, so one square can be on the list more than once.
         // Delete removes only the first copy.
         openList.Add(toBeAdded);
      }

      /// <summary>
      /// This function removes a square from the open list
      /// </summary>
      /// <param name="toBeDeleted">The specified square that should be removed from the list</param>
      public void Delete(Square toBeDeleted)
      {
         // Linear search through the list to remove it
         foreach (Square s in openList)
         {
            if (toBeDeleted == s)
            {
               // Removing an item inside the foreach is only allowed because the break follows
               // straight after. Without the break, the enumerator would throw.
               s.ID = Enums.Tag.CLOSED;
               openList.Remove(s);
               break;
            }
         }
      }
      #endregion
      #region Utilities
      /// <summary>
      /// This is the initial function that can populate the DStarfield array with values in it
      /// </summary>
      public void PopulateDStarArray()
      {
         // For loops through the columns and rows in the world map
         for (int i = 0; i < world.MapHeight; i++)
         {
            for (int j = 0; j < world.MapWidth; j++)
            {
               // For looping through the levels in the underground and aboveground maps
               for (int k = 0; k < 2; k++)
               {
                  grid[j, i, k] = new Square(j, i, k, world);
                  // The parameter order is (y, x, z), which is the reverse of the grid's index
                  // order, so this call passes i and then j.
                  SetSquareValueBasedOnWorld(i, j, k);
               }
            }
         }
      }

      /// <summary>
      /// Sets squares and walls based on the current state of person in relation to the inherited 
      /// collision points.
      /// </summary>
      /// <param name="y">Row position in DStar</param>
      /// <param name="x">Column position in DStar</param>
      /// <param name="z">0 or 1 depending on the level</param>
      private void SetSquareValueBasedOnWorld(int y, int x, int z)
      {
         if (z == 1)
         {
            // Obstacle found, avoid it
            if (world.GetCollisionMapSquare(x, y) > 6 && world.GetCollisionMapSquare(x, y) != (int)Enums.Items.LAND_MINE)
            {
               grid[x, y, z].value = -2;
            }

            // Guards should not path through bombs 
            if (person is Guard && world.GetCollisionMapSquare(x, y) == (int)Enums.Items.LAND_MINE)
            {
               grid[x, y, z].value = -2;
            }
         }
         else if (z == 0)
         {
            // Obstacle found, avoid it
            if (world.GetTunnelMapSquare(x, y) == (int)Enums.TunnelParts.NONE)
            {
               // Every cell with no tunnel part is solid rock on the underground layer.
               grid[x, y, z].value = -2;
            }
         }
      }

      /// <summary>
      /// This function resets all of the squares in the DStar structure and sets their associated
      /// operating cost.
      /// </summary>
      public void ResetDStar()
      {
         for (int i = 0; i < world.MapHeight; i++)
         {
            for (int j = 0; j < world.MapWidth; j++)
            {
               for (int k = 0; k < 2; k++)
               {
                  // The squares are rebuilt from the current world maps on every search, so new
                  // obstacles and tunnels are picked up without making a new grid.
                  grid[j, i, k].Reset();
                  SetSquareValueBasedOnWorld(i, j, k);
               }
            }
         }
      }
      #endregion
   }
}
