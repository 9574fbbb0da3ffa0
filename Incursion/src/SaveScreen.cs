/*
 * Shows a save-slot menu over the paused level and writes the game state to the chosen slot. On
 * load it either lists the save names at once or asks for a storage device. While that request is
 * pending, Update only polls the file manager, and a declined selection unwinds straight back to
 * the level. Once names are shown, selecting a slot saves to that index, and Back unpauses and
 * reactivates the level.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

using System.Collections.Generic;

namespace Incursion
{
	public class SaveScreen : Screen
	{
		/// <summary>
		/// True while a storage device request is pending; Update skips menu input until the file
		/// manager reports the selection finished.
		/// </summary>
		private bool waitingOnStorageDevivceSelector;
		
		public SaveScreen()
		{
		}

		public override void Initialize()
		{
			menuItems = new List<string>();
			graphicItems = new List<Texture2D>();
			selectedMenuItem = 0;
			
			waitingOnStorageDevivceSelector = false;
			
			base.Initialize();
		}

		public override void LoadContent()
		{
			base.LoadContent();
			
			LoadSaveMenu();
		}
		
		private void LoadSaveMenu()
		{
			selectedMenuItem = 0;
			// Centres the column horizontally and starts it two block heights above the vertical
			// middle; a 1280 by 720 viewport with a 400 by 100 block gives (440, 160).
			menuPosition = new Vector2(Game1.device.Viewport.Width / 2 - saveBlockTexture.Width / 2, Game1.device.Viewport.Height / 2 - saveBlockTexture.Height * 2);
			
			menuLineGap = 30f;
			
			graphicItems.Clear();
			
			// Four slot graphics are added whatever the number of save names loaded.
			for(int i = 0; i < 4; ++i)
			{
				graphicItems.Add(saveBlockTexture);
			}
			
			menuItems.Clear();
			
			if(fileManager.IsStorageDeviceReady())
			{
				fileManager.MakeSavesIfNotPresent();
				menuItems = fileManager.GetSaveFileNames();
			}
			
			else
			{
				waitingOnStorageDevivceSelector = true;
				fileManager.GetStorageDevice();
			}
		}
		
		public override void Update(GameTime gameTime)
		{
			if(waitingOnStorageDevivceSelector)
			{
				if(!fileManager.WaitingOnStorageDeviceSelection)
				{
					if(!fileManager.IsStorageDeviceReady())
					{
						// Go back to game level as if nothing ever happened
						menuSystem.RemoveAllScreens();
						levelManager.UnPause();
						levelManager.Activate();
						return;
					}
					
					waitingOnStorageDevivceSelector = false;
					fileManager.MakeSavesIfNotPresent();
					menuItems = fileManager.GetSaveFileNames();
				}
			}
			
			else
			{
				base.Update(gameTime);
				
				ProcessMenuNavigation();
				ProcessSelection();
				
				if(WasBackSelected())
				{
					menuSystem.RemoveAllScreens();
					levelManager.UnPause();
					levelManager.Activate();
				}
			}
		}
		
		private void ProcessSelection()
		{
			if(WasMenuItemSelected())
			{
				if(fileManager.IsStorageDeviceReady())
				{
					// The selected menu index doubles as the save slot number.
					fileManager.SaveGameState(selectedMenuItem);
					menuSystem.RemoveAllScreens();
					menuSystem.Deactivate();
					levelManager.Activate();
				}
				
				else
				{
					waitingOnStorageDevivceSelector = true;
					fileManager.GetStorageDevice();
				}
			}
		}

		public override void Draw(GameTime gameTime)
		{
			DrawFileBoxes();
			
			Game1.spriteBatch.Begin();
			Game1.spriteBatch.DrawString(controllerImageFont, "'", new Vector2(425, 600), Color.White);
			Game1.spriteBatch.DrawString(spriteFont, "Select", new Vector2(425, 635), Color.White);
			
			Game1.spriteBatch.DrawString(controllerImageFont, ")", new Vector2(525, 600), Color.White);
			Game1.spriteBatch.DrawString(spriteFont, "Back", new Vector2(535, 635), Color.White);
			Game1.spriteBatch.End();
			
			base.Draw(gameTime);
		}
	}
}
