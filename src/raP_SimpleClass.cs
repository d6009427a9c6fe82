/*
 * A raP entry whose only data of its own is a class name.
 */
namespace ZENTAVIO
{
    public class raP_SimpleClass : raP_Entry
    {
        public string className;
    }
}
