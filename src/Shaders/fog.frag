// Fog over the whole screen: a pale grey whose alpha follows opacity, a little thinner at the
// screen's centre.
uniform float opacity;
uniform vec2 resolution;

void main()
{
    vec2 uv = gl_FragCoord.xy / resolution;
    float edge = 0.8 + 0.2 * length(uv - vec2(0.5)) * 2.0;
    gl_FragColor = vec4(0.85, 0.85, 0.9, clamp(opacity * edge, 0.0, 1.0));
}
