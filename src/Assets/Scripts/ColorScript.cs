using UnityEngine;

//The crystal on a magician's staff: it lights up when a spell is cast and goes out when the asteroid leaves
public class ColorScript : MonoBehaviour
{
    public Color lightColor = new Color(1f, 0.9f, 0.3f);

    private SpriteRenderer sp;
    private Color ownColor;
    private bool lit;

    void Start()
    {
        sp = GetComponent<SpriteRenderer>();
        ownColor = sp.color;
    }

    public void Light()
    {
        lit = !lit;
        sp.color = lit ? lightColor : ownColor;
    }
}
