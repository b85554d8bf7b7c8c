/*
 * Exposes one fixed date as a static property, building a new DateTime on each read.
 */
using System;

namespace MilaVia.Types
{
    public class MMConst
    {

        public static DateTime MME_x_p_Dt
        {
            get
            {
                return new DateTime(2010, 09, 30,00,00,00);
            }
        }
    }
}
