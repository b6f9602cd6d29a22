using UnityEngine;

/// <summary>
/// Within 2 s of the last change, the font grows to 35% larger over 0.25 s. After that it shrinks
/// back over at most 0.45 s. For size 40: max (int)(40 + 40·0.35) = 54, and after 0.1 s it is 45.
/// </summary>
public class FontIncreaser : Object {
    const float BigScoreTime = 2f;  //На этот промежуток времени размер шрифта увеличивается
    const float BecomeBigTime = 0.25f; //Время, за которое размер шрифток становится максимальным
    const float BecomeSmallTime = 0.45f; //Время, за которое размер устанавливается на нормальный после больших
    const float BigFontOfNormal = 0.35f; //На сколько процентов размер шрифта становится больше нормального

    float timeInCharge = 0;       //Время прошедшее с момента перехода в режим больших букв
    int normalFontSize;

    public FontIncreaser(int normalFontSize)
    {
        this.normalFontSize = normalFontSize;
    }

    //Получить размер на текущий момент. На вход получает время с момента последней генерации большого шрифта и 
    //кол-во секунд с последнего вызова
    public int GetFontSize(float timeFromLastChange, float deltaTime)
    {
        if(timeFromLastChange < BigScoreTime)
        {
            // Keeps growing while big. It is capped when shrinking starts.
            timeInCharge += deltaTime;

            float factor = timeInCharge / BecomeBigTime;

            if (factor > 1)
            {
                factor = 1f;
            }

            return (int)(normalFontSize + normalFontSize * factor * BigFontOfNormal);
        }
        else if(timeInCharge > 0)
        {
            // The cap limits shrinking to 0.45 s no matter how long the font stayed big.
            if (timeInCharge > BecomeSmallTime)
                timeInCharge = BecomeSmallTime;

            timeInCharge -= deltaTime;

            float factor = timeInCharge / BecomeSmallTime;

            if (factor < 0)
                factor = 0f;

            return (int)(normalFontSize + normalFontSize * factor * BigFontOfNormal);
        }
        else
        {
            return normalFontSize;
        }
    }    
}
