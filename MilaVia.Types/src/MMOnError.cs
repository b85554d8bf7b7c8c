/*
 * Declares a callback that reports an error's caption, message text and sender.
 */
using System;

namespace MilaVia.Types
{
    public delegate void MMOnError( string caption,string errorMessage , System.Object sender);
}
