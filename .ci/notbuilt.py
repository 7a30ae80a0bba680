#!/usr/bin/env python3
"""Recomputes the not-yet-built lists (between the NOT-BUILT markers) of the game, the start, the server
stand-in and the tests: builds each with its whole source, drops the files with errors, and repeats until
it builds. Run from the repo root."""
import re, subprocess, sys, os

PROJECTS = ["001_LD/LD.csproj", "stubs/GameServer/GameServer.csproj", "stubs/Player/Player.csproj", "tests/Tests.csproj"]
BEGIN, END = "<!-- NOT-BUILT-BEGIN -->", "<!-- NOT-BUILT-END -->"
ERR = re.compile(r"^(/[^()]+\.cs)\(\d+,\d+\): error (CS\d+).*\[(/[^\]]+)\]$", re.M)


def write(proj, files):
    text = open(proj).read()
    a, b = text.index(BEGIN) + len(BEGIN), text.index(END)
    lines = "".join(f'\n    <Compile Remove="{f}" />' for f in sorted(files))
    open(proj, "w").write(text[:a] + lines + "\n    " + text[b:])


def prune(proj):
    root = os.path.abspath(os.path.dirname(proj))
    out = set()
    write(proj, out)
    while True:
        r = subprocess.run(["dotnet", "build", proj, "-v:q", "-nologo", "-clp:NoSummary"], capture_output=True, text=True)
        bad = {os.path.relpath(m.group(1), root) for m in ERR.finditer(r.stdout)
               if os.path.abspath(m.group(3)) == os.path.abspath(proj)}
        if r.returncode == 0:
            break
        if not bad - out:
            print(r.stdout[-3000:]); sys.exit(1)
        out |= bad
        write(proj, out)
    print(f"{proj}: {len(out)} files left out", flush=True)


if __name__ == "__main__":
    for p in sys.argv[1:] or PROJECTS:
        if BEGIN in open(p).read():
            prune(p)
