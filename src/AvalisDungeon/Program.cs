namespace AvalisDungeon
{
#if WINDOWS || XBOX
    static class Program
    {
        static void Main(string[] args)
        {
            using (EvraRo game = new EvraRo())
            {
                game.Run();
            }
        }
    }
#endif
}
