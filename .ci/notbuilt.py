#!/usr/bin/env python3
"""Recomputes the not-yet-built list of 001_LD/LD.csproj: builds everything, drops the files
with errors, and repeats until the game assembly builds. Run from the repo root."""
import re, subprocess, sys, os

PROJ = "001_LD/LD.csproj"
BEGIN, END = "<!-- NOT-BUILT-BEGIN -->", "<!-- NOT-BUILT-END -->"
ERR = re.compile(r"^(/[^()]+\.cs)\(\d+,\d+\): error (CS\d+)", re.M)


def write(files):
    text = open(PROJ).read()
    a, b = text.index(BEGIN) + len(BEGIN), text.index(END)
    lines = "".join(f'\n    <Compile Remove="{f}" />' for f in sorted(files))
    open(PROJ, "w").write(text[:a] + lines + "\n    " + text[b:])


def main():
    root = os.path.abspath("001_LD")
    out = set()
    write(out)
    while True:
        r = subprocess.run(["dotnet", "build", PROJ, "--no-restore", "-v:q", "-nologo", "-clp:NoSummary"],
                           capture_output=True, text=True)
        bad = {os.path.relpath(m.group(1), root) for m in ERR.finditer(r.stdout)}
        if r.returncode == 0 and not bad:
            break
        if not bad:
            print(r.stdout[-3000:]); sys.exit(1)
        out |= bad
        write(out)
        print(f"{len(out)} files left out", flush=True)
    print(f"done: {len(out)} files left out")


if __name__ == "__main__":
    main()
