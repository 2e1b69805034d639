/*
 * EnumChoice: one action of a choice list, its label and
 * what it runs.
 */
using PELVIREX;

public class EnumChoice
{
    public string name;
    public VoidMethod method;

    public EnumChoice(string name, VoidMethod method)
    {
        this.name = name;
        this.method = method;
    }
}
