namespace MilaVia.Classes
{
}
