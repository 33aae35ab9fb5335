-- Lua entry of the game, required by luaSvrManagerNew
print("main.lua: Lua started")
