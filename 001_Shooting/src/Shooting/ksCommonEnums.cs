namespace Shooting
{
    public enum Genders
    {
        male,
        female
    };
    /// <summary>
    /// Declaration order sets the numeric values, U being zero; reordering changes stored values.
    /// </summary>
    public enum AltersKategorien 
    {
        U,  //U gibt es nicht
        JJ,
        J,
        E,
        S,
        V,
        SV
    };



}//namespace Shooting
