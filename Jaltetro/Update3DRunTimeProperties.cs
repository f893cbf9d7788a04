/*
 * Declares a class with one hashtable field and an empty constructor.
 */
using CalteZa.Jaltetro;

namespace CalteZa.Jaltetro
{
    class Update3DRunTimeProperties
    {
        System.Collections.Hashtable htBQ3a_3D_on;
        public Update3DRunTimeProperties()
        {

        }
    }
}
