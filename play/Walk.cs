// Stands in for the first-person controller, which is not among the scripts, as `turn` stands in
// for mouse look: while a key bound to Reverse, Left, Forward or Right (the first four of
// GameOptions.PlayerKeys) is held, the player walks that way at a steady pace. Jump is not stood
// in for: there is no ground.
using UnityEngine;

public class Walk : MonoBehaviour
{
    static readonly Vector3[] Ways = { -Vector3.forward, -Vector3.right, Vector3.forward, Vector3.right };
    public float Speed = 2;
    HUD hud;
    GameOptions options;
    bool paused;

    public void Start()
    {
        hud = GetComponent<HUD>();
        options = GameObject.FindWithTag("GameController").GetComponent<GameOptions>();
    }

    public void PauseIt() => paused = !paused;

    public void Update()
    {
        if (paused) return;
        for (int i = 0; i < Ways.Length; i++)
            if (Input.GetKey(hud.menuScript.keyCodes[options.PlayerKeys[i]]))
                transform.position += transform.TransformDirection(Ways[i]) * Speed * Time.deltaTime;
    }
}
