/*
 * Waits for gamepads, spawns one player per pad, and then sends each pad's input to its player
 * every frame. The Start coroutine re-reads the connected joysticks each frame until pad 0 presses
 * its left button, then creates a PlayerController per detected pad at the matching spawn point
 * and gives it its index. Update builds input names by appending that index to the config
 * prefixes, skips indices reported through Dead, and reloads the Game scene on R.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{
    [SerializeField] private Transform[] spawnPoints;
    [SerializeField] private PlayerController playerControllerPrefab;
    [SerializeField] private List<PlayerController> allPlayerController = new List<PlayerController>(); 

    [SerializeField] private ControllerConfig ps4Config; 
    [SerializeField] private ControllerConfig xbox360Config;

    /// <summary>
    /// One config per connected joystick, in the order Input.GetJoystickNames returns them; the
    /// list index is also the player index and the input name suffix.
    /// </summary>
    private List<ControllerConfig> currentConfig = new List<ControllerConfig>(); 

    private bool waitForPlayer = true;

    private List<int> deadList = new List<int>(); 

    private IEnumerator Start()
    {
        while(waitForPlayer)
        {
            yield return null;
            CheckForController();
            if (currentConfig.Count > 0)
            {
                // Only pad 0 can start the game, by reading its config's leftButton with "0"
                // appended.
                if (Input.GetButton(currentConfig[0].leftButton + 0))
                {
                    waitForPlayer = false;
                    // spawnPoints needs at least as many entries as detected pads, since each pad
                    // takes the spawn point with its own index.
                    for (int i = 0; i < currentConfig.Count; i++)
                    {
                        var player = Instantiate(playerControllerPrefab, spawnPoints[i].position, spawnPoints[i].rotation);
                        player.Init(i);
                        allPlayerController.Add(player); 
                    }
                }
            }
        }
    }

    private void CheckForController()
    {
        string[] names = Input.GetJoystickNames();

        currentConfig.Clear(); 

        for (int i = 0; i < names.Length ; i++)
        {
            Debug.Log(names[i]);

            if (names[i] == "Wireless Controller")
            {
                currentConfig.Add(ps4Config);
            }else if (names[i] == "XBOX 360 For Windows (Controller)")
            {
                currentConfig.Add(xbox360Config); 
            } else if (names[i] == "Controller(Xbox One For Windows)") 
            {
                currentConfig.Add(xbox360Config);
            } else
            {
                // Any unrecognised name gets the same config as the two named cases above.
                currentConfig.Add(xbox360Config);

            }
        }

    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene("Game");
        }

        if(waitForPlayer)
        {
            return; 
        }

        // currentConfig is not rebuilt after spawning, so it still lines up with
        // allPlayerController index for index.
        for (int i = 0; i < currentConfig.Count; i++)
        {
            if(!deadList.Contains(i))
            {
                // For player 1, a leftStickHorizontal prefix of "LH" reads the axis "LH1".
                allPlayerController[i].Move = new Vector2(Input.GetAxis(currentConfig[i].leftStickHorizontal + i), Input.GetAxis(currentConfig[i].leftStickVertical  + i));
                allPlayerController[i].Direction = new Vector2(Input.GetAxis(currentConfig[i].rightStickHorizontal + i), Input.GetAxis(currentConfig[i].rightStickVertical + i));
                if (Input.GetButtonDown(currentConfig[i].leftButton  + i))
                {
                    allPlayerController[i].GrabOrThrow();
                }
                if (Input.GetButtonDown(currentConfig[i].rightButton+i))
                {
                    allPlayerController[i].Action();
                }
            }
        }
    }

    public void Dead(int index)
    {
        deadList.Add(index); 
    }
}
