/*
 * Returns the Juice on the target's model, adding one and linking it to the target on the first
 * call, so repeated calls share one component.
 */
using UnityEngine;

public static class JuiceExt
{
    public static Juice getJuice(this JuiceTarget target)
    {
        Juice juice = target.getModel().GetComponent<Juice>();
        if (juice == null)
        {
            juice = target.getModel().AddComponent<Juice>();
            juice.target = target;
        }
        return juice;
    }
}
