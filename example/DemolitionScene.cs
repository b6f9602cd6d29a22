public static class DemolitionScene { public static void Build() { } }
